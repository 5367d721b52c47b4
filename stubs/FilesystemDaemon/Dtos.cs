// Stand-in for the local source-control daemon: the JSON of the DTOs it returns, with the DataMember
// names of the client's classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// Builds the DTOs of <c>com.ibm.team.filesystem.rest.client.*</c> from what the repository's
    /// operations service answers (a workspace with its components and flows, a change set, a
    /// versionable state). Members without a value are left out.
    /// </summary>
    internal static class Dtos
    {
        public const string CoreNamespace = "com.ibm.team.filesystem.rest.client.core";
        public const string SyncNamespace = "com.ibm.team.filesystem.rest.client.sync";
        public const string WorkspaceNamespace = "com.ibm.team.filesystem.rest.client.workspace";
        public const string LoadNamespace = "com.ibm.team.filesystem.rest.client.load";
        public const string ChangeSetNamespace = "com.ibm.team.filesystem.rest.client.changeset";
        public const string ResourceNamespace = "com.ibm.team.filesystem.rest.client.resource";

        public const string ContributorHandleType = "com.ibm.team.repository.ContributorHandle";
        public const string ProjectAreaHandleType = "com.ibm.team.process.ProjectAreaHandle";
        public const string TeamAreaHandleType = "com.ibm.team.process.TeamAreaHandle";

        /// <summary>A handle: item id with the type name of the handle class.</summary>
        public static JObject Handle(string typeName, string itemId)
        {
            if (itemId == null)
                return null;
            return new JObject(new JProperty("itemId", itemId), new JProperty(Wire.TypeNameKey, typeName));
        }

        /// <summary>The handle of an owner ("contributor", "projectArea" or "teamArea").</summary>
        public static JObject OwnerHandle(string ownerType, string ownerItemId)
        {
            switch (ownerType)
            {
                case "projectArea":
                    return Handle(ProjectAreaHandleType, ownerItemId);
                case "teamArea":
                    return Handle(TeamAreaHandleType, ownerItemId);
                default:
                    return Handle(ContributorHandleType, ownerItemId);
            }
        }

        /// <summary>The type name of the handle of an item id's owner, as the repository named its kind.</summary>
        public static JObject ReadScope(string scope, string defersTo)
        {
            JObject json = new JObject(new JProperty("readScope", scope ?? "public_scope"));
            if (defersTo != null)
                json.Add("defersTo", Handle(ProjectAreaHandleType, defersTo));
            return json;
        }

        /// <summary>
        /// A <c>WorkspaceDetailsDTO</c> of a workspace as the repository's operations service
        /// gave it; the repository is named by the URL the client used.
        /// </summary>
        public static JObject WorkspaceDetails(JObject workspace, RepositoryConnection repository, string repositoryUrl, bool components, bool flowTargets)
        {
            JObject json = new JObject();
            if (components)
            {
                JArray list = new JArray();
                foreach (JObject component in workspace["components"])
                {
                    JArray active = (JArray)component["active"] ?? new JArray();
                    // Every component's read scope is the fixed public_scope in this stub,
                    // whatever the repository holds for it, where the daemon reports the
                    // component's own read scope.
                    JObject dto = new JObject(
                        new JProperty("itemId", component["componentId"]),
                        new JProperty("name", component["name"]),
                        new JProperty("activeChangeSetIds", active),
                        new JProperty("readScope", ReadScope("public_scope", null)),
                        new JProperty("rootFolder", component["rootFolderId"]),
                        new JProperty("atBaseline", component["atBaseline"]));
                    if (component["ownerItemId"] != null && component["ownerItemId"].Type != JTokenType.Null)
                        dto.Add("owner", OwnerHandle((string)component["ownerType"], (string)component["ownerItemId"]));
                    if (component["current"] != null && component["current"].Type != JTokenType.Null)
                        dto.Add("currentChangeSetId", component["current"]);
                    JObject baseline = component["baseline"] as JObject;
                    if (baseline != null)
                        dto.Add("baseline", Baseline(baseline, repository, repositoryUrl, (string)component["name"]));
                    list.Add(dto);
                }
                json.Add("components", list);
                // componentHierarchies is always an empty array in this stub, so no component ever
                // appears as a subcomponent, unlike the daemon, which reports the workspace's
                // component hierarchies.
                json.Add("componentHierarchies", new JArray());
            }
            json.Add("description", workspace["description"]);
            if (flowTargets)
            {
                json.Add("flowEntries", new JArray(workspace["flows"].Select(f => new JObject(
                    new JProperty("incomingFlow", f["incoming"]),
                    new JProperty("outgoingFlow", f["outgoing"]),
                    new JProperty("currentIncomingFlow", f["currentIncoming"]),
                    new JProperty("currentOutgoingFlow", f["currentOutgoing"]),
                    new JProperty("defaultIncomingFlow", f["defaultIncoming"]),
                    new JProperty("defaultOutgoingFlow", f["defaultOutgoing"]),
                    new JProperty("repositoryId", repository.RepositoryId),
                    new JProperty("repositoryURL", repositoryUrl),
                    new JProperty("workspaceItemId", f["targetId"]))).Cast<object>().ToArray()));
            }
            json.Add("itemId", workspace["itemId"]);
            json.Add("name", workspace["name"]);
            json.Add("owner", OwnerHandle((string)workspace["ownerType"], (string)workspace["ownerItemId"]));
            json.Add("readScope", ReadScope((string)workspace["readScope"], (string)workspace["readScopeDefersTo"]));
            json.Add("repositoryId", repository.RepositoryId);
            json.Add("repositoryURL", repositoryUrl);
            json.Add("stream", workspace["stream"]);
            if (workspace["lockPatterns"] != null && workspace["lockPatterns"].Type != JTokenType.Null)
                json.Add("exclusiveFileLockPatterns", workspace["lockPatterns"]);
            json.Add("useDefaultSandboxSubfolder", true);
            return json;
        }

        /// <summary>A <c>BaselineDTO</c> of a baseline as the repository's operations service gave it.</summary>
        public static JObject Baseline(JObject baseline, RepositoryConnection repository, string repositoryUrl, string componentName)
        {
            long created = Millis((string)baseline["created"]);
            return new JObject(
                new JProperty("comment", baseline["comment"]),
                new JProperty("componentItemId", baseline["componentId"]),
                new JProperty("creationDate", created),
                new JProperty("creatorContributorName", baseline["creatorName"]),
                new JProperty("id", baseline["id"]),
                new JProperty("itemId", baseline["itemId"]),
                new JProperty("modifiedDate", created),
                new JProperty("name", baseline["name"]),
                new JProperty("repositoryId", repository.RepositoryId),
                new JProperty("repositoryURL", repositoryUrl),
                new JProperty("componentName", componentName ?? (string)baseline["componentName"]));
        }

        public static long Millis(string isoDate)
        {
            if (string.IsNullOrEmpty(isoDate))
                return 0;
            DateTime date = DateTime.Parse(isoDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return new DateTimeOffset(date.ToUniversalTime()).ToUnixTimeMilliseconds();
        }

        public static IEnumerable<JObject> Objects(JToken token)
        {
            return token is JArray ? token.OfType<JObject>() : Enumerable.Empty<JObject>();
        }
    }
}
