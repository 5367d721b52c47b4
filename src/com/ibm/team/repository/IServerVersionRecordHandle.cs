namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a ServerVersionRecord item, implemented by ServerVersionRecordHandle (ids only)
	/// and by the full ServerVersionRecord record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IServerVersionRecordHandle : IAuditableHandle
	{
	}
}
