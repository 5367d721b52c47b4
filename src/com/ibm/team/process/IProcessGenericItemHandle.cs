namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessGenericItem item, implemented by ProcessGenericItemHandle (ids only)
	/// and by the full ProcessGenericItem record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IProcessGenericItemHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
