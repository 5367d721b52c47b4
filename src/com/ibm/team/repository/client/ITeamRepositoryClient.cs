/*
 * Declares the client-side contract for repository connections: creating them, looking them up by
 * URI or id, registering and removing them, and querying contributor, license and server
 * information. Integer option flags are defined alongside it.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.client {
	/// <summary>
	/// The non-zero values are distinct single bits (1, 2, 4), so OR-ing them keeps each one
	/// separately testable. DEFAULT means no bits are set.
	/// </summary>
	public static class RepositoryFlags {
		public const int DEFAULT = 0;
		public const int UNSHARED = 1;
		public const int EXISTING_SHARED = 2;
		public const int NO_CREATE = 4;
	}

	public interface ITeamRepositoryClient {
		ITeamRepository CreateNewRepositoryConnection( TeamRepositoryConnectionInfo connectionInfo );

		ITeamRepository GetTeamRepository( string repositoryURI );

		bool DoesArtifactBelongToaManagedRepository( string artifactUri , out ITeamRepository repository );

		ITeamRepository GetTeamRepository( string repositoryURI , int flags );

		ITeamRepository GetTeamRepositoryById( string repositoryId );

		void AddTeamRepository( ITeamRepository repository );

		void RemoveTeamRepository( ITeamRepository repository );

		Contributor GetCurrentLoggedInContributor( ITeamRepository repository );

		ITeamRepository[] GetTeamRepositories();

		ITeamRepository[] GetConnectedTeamRepositories();

		void ChangeTeamRepositoryProperties( ITeamRepository repository , ConnectionInformation newConnectionInfo );

		void ChangeKerberosConfiguration( SharedKerberosConfiguration configuration );

		LicensesInfo2DTO GetServerLicenseInfo( ITeamRepository repository , IProgressMonitor monitor );

		ContributorLicenseTypeDTO[] GetAssignedUserLicenses( ITeamRepository repository , IProgressMonitor monitor );

		ServerInformation GetServerInformation( ITeamRepository repository , IProgressMonitor monitor );

		void TerminateLeases( ITeamRepository repository );

		void StoreTeamRepositoryPreferences( ITeamRepository repository );
	}
}
