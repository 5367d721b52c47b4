namespace com.ibm.team.repository.common.service
{
	/// <summary>
	/// Identifies the service that logs repositories in and out (IRepositoryRemoteService) when it
	/// is registered with or looked up from a service provider.
	/// </summary>
	public interface SRepositoryRemoteService
	{
	}
}
