namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessProviderCacheItem item, implemented by ProcessProviderCacheItemHandle
	/// (ids only) and by the full ProcessProviderCacheItem record, so a member of this type may
	/// hold either; the wire object names which through its type name.
	/// </summary>
	public interface IProcessProviderCacheItemHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
