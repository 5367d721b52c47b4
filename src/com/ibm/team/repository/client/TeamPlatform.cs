using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.client {
	/// <summary>
	/// Implements the singleton framework that provides basic services.
	/// You can use this class to retrieve services provided by
	/// this singleton.
	///
	/// The services provided by this framework are: 
	/// TeamRepositoryClient and TeamRepositoryEventMediator.
	/// </summary>
	public class TeamPlatform {
		/// <summary>
		/// Static entry point. Both getters hand back process-wide shared instances, so every
		/// caller sees the same client and mediator.
		/// </summary>
		public static ITeamRepositoryClient GetTeamRepositoryClient()
		{
			return TeamRepositoryClient.DefaultInstance;
		}

		public static ITeamRepositoryEventMediator GetTeamRepositoryEventMediator()
		{
			return TeamRepositoryEventMediator.DefaultInstance;
		}
	}
}
