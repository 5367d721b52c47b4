namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessDataProvider item, implemented by ProcessDataProviderHandle (ids only)
	/// and by the full ProcessDataProvider record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface IProcessDataProviderHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
