// Stand-in for the team repository server, for tests and the example: the JSON of the DTOs it returns,
// with the DataMember names of the client's DTO classes.
using System;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// Builds DTO objects from the stand-in's data. The member names are the DataMember names of
    /// the client's classes; the type names are DataContract Namespace + "." + class name. Members
    /// that have no value are left out. Callers hold <see cref="RepositoryData.Sync"/>.
    /// </summary>
    internal static class DtoJson
    {
        public const string ContributorType = "com.ibm.team.repository.Contributor";
        public const string ServerInfoType = "http://repository_DTO/dto.ecore.ServerInfoDTO";
        public const string LicensesInfo2Type = "com.ibm.team.repository.LicensesInfo2DTO";

        private const string VsDtoNamespace = "com.ibm.team.vs.internal.service.dto";
        public const string ProcessAreaType = VsDtoNamespace + ".ProcessAreaDTO";
        public const string ProjectAreaType = VsDtoNamespace + ".ProjectAreaDTO";
        public const string TeamAreaType = VsDtoNamespace + ".TeamAreaDTO";

        /// <summary>
        /// A full <c>Contributor</c> item (<see cref="ContributorType"/>): the Item members, then the
        /// Contributor members. It carries its type name, an Item member of its own.
        /// </summary>
        public static JObject Contributor(UserRecord user)
        {
            return new JObject(
                new JProperty("stateId", user.StateId),
                new JProperty("modified", Wire.Date(user.Modified)),
                new JProperty("itemId", user.ItemId),
                new JProperty("workingCopy", false),
                new JProperty("immutable", true),
                new JProperty(Wire.TypeNameKey, ContributorType),
                new JProperty("emailAddress", user.EmailAddress),
                new JProperty("userId", user.UserId),
                new JProperty("name", user.Name),
                new JProperty("archived", user.Archived));
        }

        /// <summary>A <c>vs.internal.service.dto.ContributorDTO</c>: a member with its roles in one area.</summary>
        public static JObject ContributorDto(UserRecord user, string[] roles)
        {
            return new JObject(
                new JProperty("itemId", user.ItemId),
                new JProperty("stateId", user.StateId),
                new JProperty("archived", user.Archived),
                new JProperty("emailAddress", user.EmailAddress),
                new JProperty("name", user.Name),
                new JProperty("roles", new JArray((roles ?? new string[0]).Cast<object>().ToArray())),
                new JProperty("userId", user.UserId));
        }

        /// <summary>
        /// A <c>ProjectAreaDTO</c> or <c>TeamAreaDTO</c> (both are <c>ProcessAreaDTO</c>s).
        /// <paramref name="withChildren"/> adds the whole tree below it under <c>children</c>, each
        /// child carrying its type name (the member is declared as the base class).
        /// <paramref name="withTypeName"/> is for an area held where the base class is declared.
        /// </summary>
        public static JObject ProcessArea(RepositoryData data, ProcessAreaRecord area, bool withChildren, bool withTypeName)
        {
            JObject json = new JObject(
                new JProperty("itemId", area.ItemId),
                new JProperty("stateId", area.StateId),
                new JProperty("name", area.Name));
            if (withChildren)
            {
                JArray children = new JArray();
                foreach (ProcessAreaRecord child in data.ChildrenOf(area))
                    children.Add(ProcessArea(data, child, true, true));
                json.Add("children", children);
            }
            json.Add("archived", area.Archived);
            json.Add("description", area.Description);
            json.Add("members", Members(data, area));
            json.Add("summary", area.Summary);
            if (withTypeName)
                json.Add(Wire.TypeNameKey, area.IsProjectArea ? ProjectAreaType : TeamAreaType);
            return json;
        }

        private static JArray Members(RepositoryData data, ProcessAreaRecord area)
        {
            JArray members = new JArray();
            foreach (Membership membership in area.Members)
            {
                UserRecord user = data.FindUserByItemId(membership.UserItemId);
                if (user != null)
                    members.Add(ContributorDto(user, membership.Roles));
            }
            return members;
        }

        /// <summary>
        /// A <c>ServerInfoDTO</c> (namespace <c>http://repository_DTO/dto.ecore</c>) with the
        /// stand-in's settings and the figures of the process it runs in.
        /// </summary>
        public static JObject ServerInfo(RepositoryServer server, TimeSpan uptime)
        {
            long used = GC.GetTotalMemory(false);
            long total;
            using (Process self = Process.GetCurrentProcess())
                total = Math.Max(self.WorkingSet64, used);
            bool onMono = Type.GetType("Mono.Runtime") != null;
            JObject json = new JObject(
                new JProperty("version", server.Version),
                new JProperty("uptime", (long)uptime.TotalMilliseconds),
                new JProperty("maxMemory", total),
                new JProperty("totalMemory", total),
                new JProperty("freeMemory", Math.Max(0L, total - used)),
                new JProperty("databaseAvailable", server.DatabaseAvailable),
                new JProperty("vmInfo", (onMono ? "Mono" : ".NET Framework") + " CLR " + Environment.Version),
                new JProperty("usingRepositoryRoles", false));
            if (server.BuildId != null)
                json.Add("buildId", server.BuildId);
            json.Add("vmName", onMono ? "Mono" : ".NET Framework");
            json.Add("publicURI", server.RootUri.ToString().TrimEnd('/'));
            json.Add("serverState", new JObject(
                new JProperty("serverStateId", server.ServerStateId),
                new JProperty("lastStateChangeMessage", server.LastStateChangeMessage ?? string.Empty)));
            return json;
        }

        /// <summary>A <c>LicensesInfo2DTO</c> that says "no licence": no server licence, no licence types.</summary>
        public static JObject NoLicences()
        {
            return new JObject(
                new JProperty("serverLicense", null),
                new JProperty("types", new JArray()));
        }
    }
}
