// Stand-in for the team repository server, for tests and the example: the contributor lookup of the
// admin service that the process client's AdminClient calls.
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// <c>IAdminRestService.getContributorByUUID(uuid)</c> → ContributorDTO (namespace
    /// <c>http://repository_DTO/dto.ecore</c>) of the user with that contributor item id; a 404
    /// ItemNotFound fault when there is none.
    /// </summary>
    internal static class AdminServices
    {
        public const string AdminService = "com.ibm.team.repository.service.internal.IAdminRestService";
        public const string AdminContributorType = "http://repository_DTO/dto.ecore.ContributorDTO";

        public static void Register(ServiceRegistry registry, RepositoryData data)
        {
            registry.Get(AdminService, "contributorByUUID", call =>
            {
                string itemId = call.Require("uuid");
                lock (data.Sync)
                {
                    UserRecord user = data.FindUserByItemId(itemId);
                    if (user == null)
                        throw ServiceFault.ItemNotFound("Contributor", itemId);
                    return ReturnValue.Object(AdminContributorType, new JObject(
                        new JProperty("itemId", user.ItemId),
                        new JProperty("stateId", user.StateId),
                        new JProperty("archived", user.Archived),
                        new JProperty("emailAddress", user.EmailAddress),
                        new JProperty("name", user.Name),
                        new JProperty("photoExists", false),
                        new JProperty("userId", user.UserId)));
                }
            });
        }
    }
}
