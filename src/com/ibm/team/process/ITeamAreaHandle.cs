namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a TeamArea item, implemented by TeamAreaHandle (ids only) and by the full
	/// TeamArea record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface ITeamAreaHandle : IProcessAreaHandle
	{
	}
}
