namespace com.ibm.team.repository.common.service
{
	/// <summary>
	/// Identifies the service that hands out the HTTP sessions and REST service interfaces of
	/// repositories (IRestTransportService) when it is registered with or looked up from a service
	/// provider.
	/// </summary>
	public interface SRestTransportService
	{
	}
}
