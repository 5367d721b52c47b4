namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a DevelopmentLine item, implemented by DevelopmentLineHandle (ids only) and by
	/// the full DevelopmentLine record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IDevelopmentLineHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
