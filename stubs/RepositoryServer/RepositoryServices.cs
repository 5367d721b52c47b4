// Stand-in for the team repository server, for tests and the example: the repository services of the
// login path (server status, contributors, licences).
using System.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The repository service methods the client calls while it logs in and out:
    /// <list type="bullet">
    /// <item><c>IServerStatusRestService.getServerInfo</c> (after the login),</item>
    /// <item><c>IContributorRestService.getCurrentContributor</c> (on "logged in") and
    /// <c>getContributors</c> (a contributor by user id),</item>
    /// <item><c>ILicenseAdminRestService.getLicenseInfo</c> (the expiry check after the login) and
    /// <c>postTerminateLeases</c> (the logout).</item>
    /// </list>
    /// </summary>
    internal static class RepositoryServices
    {
        public const string ServerStatusService = "com.ibm.team.repository.service.internal.IServerStatusRestService";
        public const string ContributorService = "com.ibm.team.repository.common.internal.IContributorRestService";
        public const string LicenseAdminService = "com.ibm.team.repository.service.internal.ILicenseAdminRestService";

        public static void Register(ServiceRegistry registry, RepositoryServer server, RepositoryData data)
        {
            // ServerInfoDTO getServerInfo(monitor)
            registry.Get(ServerStatusService, "serverInfo", call =>
                ReturnValue.Object(DtoJson.ServerInfoType, DtoJson.ServerInfo(server, server.Uptime)));

            // Contributor getCurrentContributor(monitor): the user of the session.
            registry.Get(ContributorService, "currentContributor", call =>
            {
                lock (data.Sync)
                {
                    return ReturnValue.Object(DtoJson.ContributorType, DtoJson.Contributor(call.User));
                }
            });

            // Contributor[] getContributors(ParmsGetContributors { userId }): the contributor with
            // that user id (none when there is no such user); every contributor without a user id.
            registry.Get(ContributorService, "contributors", call =>
            {
                string userId = call.Get("userId");
                lock (data.Sync)
                {
                    return ReturnValue.Array(DtoJson.ContributorType, data.Users
                        .Where(u => userId == null || u.UserId == userId)
                        .Select(DtoJson.Contributor));
                }
            });

            // LicensesInfo2DTO getLicenseInfo(monitor): the stand-in has no licence.
            registry.Get(LicenseAdminService, "licenseInfo", call =>
                ReturnValue.Object(DtoJson.LicensesInfo2Type, DtoJson.NoLicences()));

            // void postTerminateLeases(monitor): the only call the client makes when it logs out,
            // so it ends the caller's leases (none here) and the session.
            registry.Post(LicenseAdminService, "terminateLeases", call =>
            {
                data.EndSession(call.Session.Id);
                return ReturnValue.Void();
            });
        }
    }
}
