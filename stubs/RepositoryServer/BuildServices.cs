// Stand-in for the team repository server, for tests and the example: the build resources. It holds
// build definitions (with folders and properties), build engines, build results with their logs and
// downloads, and the content of those; a build request adds a result that waits for an engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The build data of the stand-in and the build resources the client's build proxies ask for.
    /// Replies are plain JSON (no service envelope); arrays come bare, as the client wraps them:
    /// <list type="bullet">
    /// <item><c>GET resource/virtual/build/folder/uncategorized/children?projectAreaUUID&amp;includeChildTeamAreas</c> and
    /// <c>folder/&lt;id&gt;/children</c>: BuildItemNamePairDTO[] (definitions and folders)</item>
    /// <item><c>GET resource/virtual/build/definition/&lt;id&gt;</c>: BuildDefinition;
    /// <c>definition/&lt;id&gt;/requestcheck</c>: BuildRequestCheckingResultDTO (ERROR with NO_SUPPORT_ENGINES or
    /// NO_ENGINES_SUPPORT_REQUESTS when no active engine serves the definition, WARNING with REQUEST_ALREADY_IN_QUEUE)</item>
    /// <item><c>POST resource/virtual/build/requests</c> (requestData.definition = id or item id, personalBuild,
    /// allowDuplicateRequests, new/deleted properties): a new result in state NOT_STARTED; refused (409) when no active
    /// engine serves the definition</item>
    /// <item><c>GET resource/virtual/build/resultrecords?definitionUUID|engineUUID&amp;uuid&amp;max</c>: BuildResultRecordDTO[],
    /// newest first; <c>resultpresentation/&lt;id&gt;</c>: BuildResultPresentationDTO with its contributions</item>
    /// <item><c>GET resource/itemOid/com.ibm.team.build.BuildResultContributions/&lt;id&gt;</c>: BuildResultContributions</item>
    /// <item><c>GET resource/content/&lt;id&gt;</c>: the bytes of a log or download</item>
    /// </list>
    /// Unknown ids give a 404 ItemNotFound fault.
    /// </summary>
    public sealed class BuildServices
    {
        public const string LogContribution = "com.ibm.team.build.common.model.IBuildResultContribution.log";
        public const string DownloadContribution = "com.ibm.team.build.common.model.IBuildResultContribution.artifact";

        private const string FileNameProperty = "com.ibm.team.build.common.model.IBuildResultContribution.fileName";
        private const string FileSizeProperty = "com.ibm.team.build.common.model.IBuildResultContribution.fileSize";
        private const string Build = "com.ibm.team.build.";
        private const string BuildRest = "com.ibm.team.build.rest.";
        private const string Process = "com.ibm.team.process.";

        private readonly RepositoryData data;
        private readonly List<BuildDefinitionRecord> definitions = new List<BuildDefinitionRecord>();
        private readonly List<BuildEngineRecord> engines = new List<BuildEngineRecord>();
        private readonly List<BuildFolderRecord> folders = new List<BuildFolderRecord>();
        private readonly List<BuildResultRecord> results = new List<BuildResultRecord>();
        private readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>(StringComparer.Ordinal);

        internal BuildServices(RepositoryServer server, RepositoryData data, ResourceRegistry resources)
        {
            this.data = data;
            Register(resources);
        }

        #region Data

        /// <summary>Adds a build engine of the process area; returns its item id.</summary>
        public string AddEngine(string processAreaId, string id, bool active = true)
        {
            lock (data.Sync)
            {
                data.RequireArea(processAreaId);
                BuildEngineRecord engine = new BuildEngineRecord { ItemId = RepositoryData.NewId(), StateId = RepositoryData.NewId(), Id = id, ProcessAreaId = processAreaId, Active = active };
                engines.Add(engine);
                return engine.ItemId;
            }
        }

        /// <summary>Turns an engine on or off; an inactive engine takes no requests.</summary>
        public void SetEngineActive(string engineItemId, bool active)
        {
            lock (data.Sync)
            {
                BuildEngineRecord engine = engines.First(e => e.ItemId == engineItemId);
                engine.Active = active;
                engine.StateId = RepositoryData.NewId();
            }
        }

        /// <summary>Adds a build folder of the process area (below another one, or at the top); returns its item id.</summary>
        public string AddFolder(string processAreaId, string name, string parentFolderId = null)
        {
            lock (data.Sync)
            {
                data.RequireArea(processAreaId);
                BuildFolderRecord folder = new BuildFolderRecord { ItemId = RepositoryData.NewId(), StateId = RepositoryData.NewId(), Name = name, ProcessAreaId = processAreaId, ParentItemId = parentFolderId };
                folders.Add(folder);
                return folder.ItemId;
            }
        }

        /// <summary>
        /// Adds a build definition of the process area (in a folder, or uncategorized) that the
        /// given engines serve; returns its item id.
        /// </summary>
        public string AddDefinition(string processAreaId, string id, string description = null, string folderId = null, params string[] engineItemIds)
        {
            lock (data.Sync)
            {
                data.RequireArea(processAreaId);
                BuildDefinitionRecord definition = new BuildDefinitionRecord
                {
                    ItemId = RepositoryData.NewId(),
                    StateId = RepositoryData.NewId(),
                    Id = id,
                    Description = description ?? string.Empty,
                    ProcessAreaId = processAreaId,
                    FolderItemId = folderId,
                };
                definitions.Add(definition);
                foreach (string engineItemId in engineItemIds ?? new string[0])
                    engines.First(e => e.ItemId == engineItemId).DefinitionItemIds.Add(definition.ItemId);
                return definition.ItemId;
            }
        }

        /// <summary>Sets a property of a definition (a request copies them, with its own changes).</summary>
        public void SetDefinitionProperty(string definitionItemId, string name, string value)
        {
            lock (data.Sync)
            {
                BuildDefinitionRecord definition = definitions.First(d => d.ItemId == definitionItemId);
                definition.Properties.RemoveAll(p => p.Key == name);
                definition.Properties.Add(new KeyValuePair<string, string>(name, value));
                definition.StateId = RepositoryData.NewId();
            }
        }

        /// <summary>
        /// Adds a finished build of the definition (state COMPLETED) with its label and status (OK,
        /// WARNING or ERROR), requested by the user; returns its item id.
        /// </summary>
        public string AddResult(string definitionItemId, string label, string status = "OK", string requestorUserId = null, long timeTakenMilliseconds = 60000)
        {
            lock (data.Sync)
            {
                BuildDefinitionRecord definition = definitions.First(d => d.ItemId == definitionItemId);
                BuildEngineRecord engine = engines.FirstOrDefault(e => e.DefinitionItemIds.Contains(definitionItemId));
                DateTime now = DateTime.UtcNow;
                BuildResultRecord result = NewResult(definition, requestorUserId != null ? data.RequireUser(requestorUserId) : null, now.AddMilliseconds(-timeTakenMilliseconds));
                result.EngineItemId = engine != null ? engine.ItemId : null;
                result.Label = label;
                result.State = "COMPLETED";
                result.Status = status;
                result.Started = result.Requested;
                result.TimeTakenMilliseconds = timeTakenMilliseconds;
                results.Add(result);
                return result.ItemId;
            }
        }

        /// <summary>Adds a log of the build result with this text; returns its content id.</summary>
        public string AddLog(string resultItemId, string fileName, string text)
        {
            return AddContribution(resultItemId, LogContribution, fileName, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>Adds a download (a file the build produced) with these bytes; returns its content id.</summary>
        public string AddDownload(string resultItemId, string fileName, byte[] content)
        {
            return AddContribution(resultItemId, DownloadContribution, fileName, content);
        }

        private string AddContribution(string resultItemId, string typeId, string fileName, byte[] content)
        {
            lock (data.Sync)
            {
                BuildResultRecord result = results.First(r => r.ItemId == resultItemId);
                string contentId = RepositoryData.NewId();
                contents[contentId] = content;
                result.Contributions.Add(new BuildContributionRecord { TypeId = typeId, Label = fileName, FileName = fileName, ContentId = contentId, ContentLength = content.Length });
                result.StateId = RepositoryData.NewId();
                return contentId;
            }
        }

        /// <summary>The results and waiting requests of the definition, newest first.</summary>
        public IList<BuildResultSnapshot> Results(string definitionItemId)
        {
            lock (data.Sync)
            {
                return ResultsOf(definitionItemId, null).Select(r => new BuildResultSnapshot
                {
                    ItemId = r.ItemId,
                    Label = r.Label,
                    State = r.State,
                    Status = r.Status,
                    Personal = r.Personal,
                    RequestorUserId = r.RequestorItemId != null ? data.FindUserByItemId(r.RequestorItemId).UserId : null,
                    Properties = r.Properties.ToDictionary(p => p.Key, p => p.Value),
                }).ToList();
            }
        }

        private BuildResultRecord NewResult(BuildDefinitionRecord definition, UserRecord requestor, DateTime requested)
        {
            BuildResultRecord result = new BuildResultRecord
            {
                ItemId = RepositoryData.NewId(),
                StateId = RepositoryData.NewId(),
                RequestItemId = RepositoryData.NewId(),
                ContributionsItemId = RepositoryData.NewId(),
                DefinitionItemId = definition.ItemId,
                RequestorItemId = requestor != null ? requestor.ItemId : null,
                Requested = requested,
            };
            result.Properties.AddRange(definition.Properties);
            return result;
        }

        private IEnumerable<BuildResultRecord> ResultsOf(string definitionItemId, string engineItemId)
        {
            return results
                .Where(r => (definitionItemId == null || r.DefinitionItemId == definitionItemId) && (engineItemId == null || r.EngineItemId == engineItemId))
                .OrderByDescending(r => r.Requested);
        }

        #endregion

        #region Registration

        private void Register(ResourceRegistry resources)
        {
            resources.Add("GET", "resource/virtual/build/folder", call =>
            {
                lock (data.Sync)
                {
                    string[] segments = call.Segments;
                    if (segments.Length != 2)
                        throw ServiceFault.ItemNotFound("BuildFolder", call.Rest);
                    string folderId = segments[0] == "uncategorized" ? null : RequireFolder(segments[0]).ItemId;
                    if (segments[1] == "ancestors")
                        return ResourceReply.Json(new JArray(Ancestors(folderId).Select(f => FolderPair(f))));
                    if (segments[1] != "children")
                        throw ServiceFault.ItemNotFound("BuildFolder", call.Rest);
                    HashSet<string> areas = AreasOf(call.Require("projectAreaUUID"), call.GetBool("includeChildTeamAreas", false));
                    JArray children = new JArray();
                    foreach (BuildFolderRecord folder in folders.Where(f => f.ParentItemId == folderId && areas.Contains(f.ProcessAreaId)).OrderBy(f => f.Name))
                        children.Add(FolderPair(folder));
                    foreach (BuildDefinitionRecord definition in definitions.Where(d => d.FolderItemId == folderId && areas.Contains(d.ProcessAreaId)).OrderBy(d => d.Id))
                        children.Add(new JObject(
                            new JProperty("name", definition.Id),
                            new JProperty("item", Typed(DefinitionJson(definition), Build + "BuildDefinition")),
                            new JProperty("processArea", ProcessAreaItem(definition.ProcessAreaId))));
                    return ResourceReply.Json(children);
                }
            });

            resources.Add("GET", "resource/virtual/build/definition", call =>
            {
                lock (data.Sync)
                {
                    string[] segments = call.Segments;
                    BuildDefinitionRecord definition = segments.Length > 0 ? FindDefinition(segments[0]) : null;
                    if (definition == null)
                        throw ServiceFault.ItemNotFound("BuildDefinition", segments.Length > 0 ? segments[0] : null);
                    if (segments.Length == 1)
                        return ResourceReply.Json(DefinitionJson(definition));
                    if (segments.Length == 2 && segments[1] == "requestcheck")
                        return ResourceReply.Json(RequestCheck(definition));
                    if (segments.Length == 2 && segments[1] == "ancestors")
                        return ResourceReply.Json(new JArray(Ancestors(definition.FolderItemId).Select(f => FolderPair(f))));
                    throw ServiceFault.ItemNotFound("BuildDefinition", call.Rest);
                }
            });

            resources.Add("POST", "resource/virtual/build/requests", call =>
            {
                lock (data.Sync)
                {
                    Request(call);
                    return ResourceReply.Empty();
                }
            });

            resources.Add("GET", "resource/virtual/build/resultrecords", call =>
            {
                lock (data.Sync)
                {
                    string[] ids = call.GetAll("uuid");
                    IEnumerable<BuildResultRecord> found = ResultsOf(call.Get("definitionUUID"), call.Get("engineUUID"))
                        .Where(r => ids.Length == 0 || ids.Contains(r.ItemId));
                    int max;
                    if (int.TryParse(call.Get("max"), NumberStyles.Integer, CultureInfo.InvariantCulture, out max))
                        found = found.Take(max);
                    return ResourceReply.Json(new JArray(found.Select(r => RecordJson(r))));
                }
            });

            resources.Add("GET", "resource/virtual/build/resultpresentation", call =>
            {
                lock (data.Sync)
                {
                    BuildResultRecord result = RequireResult(call.Rest);
                    JObject json = RecordJson(result);
                    json.Add("contributions", new JArray(result.Contributions.Select(c => new JObject(
                        new JProperty("contribution", ContributionJson(c)),
                        new JProperty("contentUri", c.ContentId != null ? "/resource/content/" + c.ContentId : null),
                        new JProperty("buildResultItemId", result.ItemId)))));
                    return ResourceReply.Json(json);
                }
            });

            resources.Add("GET", "resource/itemOid/com.ibm.team.build.BuildResultContributions", call =>
            {
                lock (data.Sync)
                {
                    BuildResultRecord result = results.FirstOrDefault(r => r.ContributionsItemId == call.Rest);
                    if (result == null)
                        throw ServiceFault.ItemNotFound("BuildResultContributions", call.Rest);
                    return ResourceReply.Json(new JObject(
                        new JProperty("itemId", result.ContributionsItemId),
                        new JProperty("deleted", false),
                        new JProperty("contributions", new JArray(result.Contributions.Select(c => ContributionJson(c))))));
                }
            });

            resources.Add("GET", "resource/content", call =>
            {
                lock (data.Sync)
                {
                    byte[] content;
                    if (!contents.TryGetValue(call.Rest, out content))
                        throw ServiceFault.ItemNotFound("Content", call.Rest);
                    return ResourceReply.Bytes("application/octet-stream", content);
                }
            });
        }

        private BuildDefinitionRecord FindDefinition(string idOrItemId)
        {
            return definitions.FirstOrDefault(d => d.ItemId == idOrItemId) ?? definitions.FirstOrDefault(d => d.Id == idOrItemId);
        }

        private BuildFolderRecord RequireFolder(string itemId)
        {
            BuildFolderRecord folder = folders.FirstOrDefault(f => f.ItemId == itemId);
            if (folder == null)
                throw ServiceFault.ItemNotFound("BuildFolder", itemId);
            return folder;
        }

        private BuildResultRecord RequireResult(string itemId)
        {
            BuildResultRecord result = results.FirstOrDefault(r => r.ItemId == itemId);
            if (result == null)
                throw ServiceFault.ItemNotFound("BuildResult", itemId);
            return result;
        }

        /// <summary>The area and, when asked, the team areas below it.</summary>
        private HashSet<string> AreasOf(string areaId, bool withChildren)
        {
            ProcessAreaRecord area = data.FindArea(areaId);
            if (area == null)
                throw ServiceFault.ItemNotFound("ProcessArea", areaId);
            return new HashSet<string>(withChildren ? data.TreeOf(area).Select(a => a.ItemId) : new[] { area.ItemId });
        }

        /// <summary>The folders above a folder, the top one first.</summary>
        private List<BuildFolderRecord> Ancestors(string folderId)
        {
            List<BuildFolderRecord> path = new List<BuildFolderRecord>();
            for (BuildFolderRecord folder = folderId != null ? RequireFolder(folderId) : null; folder != null;
                folder = folder.ParentItemId != null ? RequireFolder(folder.ParentItemId) : null)
                path.Insert(0, folder);
            return path;
        }

        #endregion

        #region Requests

        /// <summary>The engines that serve the definition; the active ones of them.</summary>
        private List<BuildEngineRecord> EnginesOf(BuildDefinitionRecord definition, bool activeOnly)
        {
            return engines.Where(e => e.DefinitionItemIds.Contains(definition.ItemId) && (!activeOnly || e.Active)).ToList();
        }

        private JObject RequestCheck(BuildDefinitionRecord definition)
        {
            List<string> codes = new List<string>();
            string outcome = "OK";
            if (EnginesOf(definition, false).Count == 0)
            {
                outcome = "ERROR";
                codes.Add("NO_SUPPORT_ENGINES");
            }
            else if (EnginesOf(definition, true).Count == 0)
            {
                outcome = "ERROR";
                codes.Add("NO_ENGINES_SUPPORT_REQUESTS");
            }
            else if (results.Any(r => r.DefinitionItemId == definition.ItemId && r.State == "NOT_STARTED"))
            {
                outcome = "WARNING";
                codes.Add("REQUEST_ALREADY_IN_QUEUE");
            }
            return new JObject(
                new JProperty("checkingResult", outcome),
                new JProperty("errorCodes", new JArray(codes.Cast<object>().ToArray())),
                new JProperty("buildDefinitionItemId", definition.ItemId));
        }

        /// <summary>
        /// Queues a request: a result in state NOT_STARTED with the definition's properties and the
        /// request's changes to them. Refused when no active engine serves the definition, or when
        /// a request waits already and duplicates are not allowed.
        /// </summary>
        private void Request(ResourceCall call)
        {
            string definitionId = call.Require("requestData.definition");
            BuildDefinitionRecord definition = FindDefinition(definitionId);
            if (definition == null)
                throw ServiceFault.ItemNotFound("BuildDefinition", definitionId);
            if (EnginesOf(definition, true).Count == 0)
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass,
                    "The build of " + definition.Id + " can't be requested: no active build engine supports the definition.");
            if (!call.GetBool("requestData.allowDuplicateRequests", false)
                && results.Any(r => r.DefinitionItemId == definition.ItemId && r.State == "NOT_STARTED"))
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass,
                    "A build of " + definition.Id + " is requested already and has not started.");

            string[] names = call.GetAll("requestData.newOrModifiedProperties.name");
            string[] values = call.GetAll("requestData.newOrModifiedProperties.value");
            if (names.Length != values.Length)
                throw ServiceFault.BadParameter("Each changed build property needs a name and a value.");

            BuildResultRecord result = NewResult(definition, call.User, DateTime.UtcNow);
            result.State = "NOT_STARTED";
            result.Personal = call.GetBool("requestData.personalBuild", false);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                result.Properties.RemoveAll(p => p.Key == name);
                result.Properties.Add(new KeyValuePair<string, string>(name, values[i]));
            }
            foreach (string deleted in call.GetAll("requestData.deletedProperties.name"))
                result.Properties.RemoveAll(p => p.Key == deleted);
            results.Add(result);
        }

        #endregion

        #region JSON

        private static JObject Typed(JObject json, string typeName)
        {
            json.AddFirst(new JProperty(Wire.TypeNameKey, typeName));
            return json;
        }

        private static JObject Handle(string itemId, string typeName)
        {
            return new JObject(new JProperty(Wire.TypeNameKey, typeName), new JProperty("itemId", itemId));
        }

        private JObject ProcessAreaItem(string areaId)
        {
            ProcessAreaRecord area = data.FindArea(areaId);
            return new JObject(
                new JProperty(Wire.TypeNameKey, Process + "ProcessArea"),
                new JProperty("itemId", areaId),
                new JProperty("stateId", area != null ? area.StateId : null));
        }

        private JObject FolderPair(BuildFolderRecord folder)
        {
            return new JObject(
                new JProperty("name", folder.Name),
                new JProperty("item", new JObject(
                    new JProperty(Wire.TypeNameKey, Build + "BuildFolder"),
                    new JProperty("itemId", folder.ItemId),
                    new JProperty("stateId", folder.StateId),
                    new JProperty("name", folder.Name))),
                new JProperty("processArea", ProcessAreaItem(folder.ProcessAreaId)));
        }

        private JObject DefinitionJson(BuildDefinitionRecord definition)
        {
            ProcessAreaRecord area = data.FindArea(definition.ProcessAreaId);
            return new JObject(
                new JProperty("itemId", definition.ItemId),
                new JProperty("stateId", definition.StateId),
                new JProperty("contextId", area != null ? area.ProjectAreaId : null),
                new JProperty("id", definition.Id),
                new JProperty("description", definition.Description),
                new JProperty("properties", PropertiesJson(definition.Properties)),
                new JProperty("processArea", Handle(definition.ProcessAreaId, Process + (area != null && !area.IsProjectArea ? "TeamAreaHandle" : "ProjectAreaHandle"))));
        }

        private static JArray PropertiesJson(IEnumerable<KeyValuePair<string, string>> properties)
        {
            return new JArray(properties.Select(p => new JObject(
                new JProperty("name", p.Key),
                new JProperty("value", p.Value),
                new JProperty("description", string.Empty),
                new JProperty("kind", "com.ibm.team.build.property.string"),
                new JProperty("required", false),
                new JProperty("hidden", false))));
        }

        private JObject EngineJson(BuildEngineRecord engine)
        {
            ProcessAreaRecord area = data.FindArea(engine.ProcessAreaId);
            return new JObject(
                new JProperty("itemId", engine.ItemId),
                new JProperty("stateId", engine.StateId),
                new JProperty("contextId", area != null ? area.ProjectAreaId : null),
                new JProperty("id", engine.Id),
                new JProperty("active", engine.Active),
                new JProperty("processArea", Handle(engine.ProcessAreaId, Process + (area != null && !area.IsProjectArea ? "TeamAreaHandle" : "ProjectAreaHandle"))));
        }

        /// <summary>A BuildResultRecordDTO (the REDUCED profile and the full one are the same here).</summary>
        private JObject RecordJson(BuildResultRecord result)
        {
            BuildDefinitionRecord definition = definitions.First(d => d.ItemId == result.DefinitionItemId);
            BuildEngineRecord engine = result.EngineItemId != null ? engines.FirstOrDefault(e => e.ItemId == result.EngineItemId) : null;
            UserRecord requestor = result.RequestorItemId != null ? data.FindUserByItemId(result.RequestorItemId) : null;
            List<BuildResultRecord> history = ResultsOf(definition.ItemId, null).Where(r => r.State == "COMPLETED").ToList();
            long average = history.Count > 0 ? (long)history.Average(r => r.TimeTakenMilliseconds) : 0;

            JObject buildResult = new JObject(
                new JProperty("itemId", result.ItemId),
                new JProperty("stateId", result.StateId),
                new JProperty("buildStatus", result.Status),
                new JProperty("buildState", result.State),
                new JProperty("label", result.Label),
                new JProperty("buildTimeTaken", result.TimeTakenMilliseconds),
                new JProperty("buildStartTime", result.Started.HasValue ? (long)(result.Started.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds : 0L),
                new JProperty("buildResultContributions", Handle(result.ContributionsItemId, Build + "BuildResultContributionsHandle")),
                new JProperty("buildDefinition", Handle(definition.ItemId, Build + "BuildDefinitionHandle")),
                new JProperty("tags", result.Tags),
                new JProperty("deleteAllowed", result.State != "NOT_STARTED" && result.State != "IN_PROGRESS"),
                new JProperty("personalBuild", result.Personal));

            JObject request = new JObject(
                new JProperty("itemId", result.RequestItemId),
                new JProperty("processed", result.State != "NOT_STARTED"),
                new JProperty("buildDefinitionInstance", new JObject(
                    new JProperty("buildDefinitionId", definition.Id),
                    new JProperty("properties", PropertiesJson(result.Properties)))),
                new JProperty("created", Wire.Date(result.Requested)));

            JObject json = new JObject(
                new JProperty("buildDefinition", DefinitionJson(definition)),
                new JProperty("buildResult", buildResult),
                new JProperty("buildRequests", new JArray(request)),
                new JProperty("buildAverageData", new JObject(new JProperty("averageBuildTimeTaken", average))),
                new JProperty("buildCount", history.Count),
                new JProperty("percentComplete", result.State == "COMPLETED" ? 100 : 0),
                new JProperty("scheduledBuild", false));
            if (engine != null)
                json.Add("buildEngine", EngineJson(engine));
            if (requestor != null)
                json.Add("requestor", DtoJson.Contributor(requestor));
            return json;
        }

        private static JObject ContributionJson(BuildContributionRecord contribution)
        {
            JObject json = new JObject(
                new JProperty("label", contribution.Label),
                new JProperty("contributionStatus", "OK"),
                new JProperty("timeTaken", 0),
                new JProperty("extendedContributionTypeId", contribution.TypeId));
            List<JObject> properties = new List<JObject>();
            if (contribution.ContentId != null)
            {
                json.Add("extendedContributionData", new JObject(
                    new JProperty("contentId", contribution.ContentId),
                    new JProperty("contentLength", contribution.ContentLength),
                    new JProperty("contentType", contribution.TypeId == LogContribution ? "text/plain" : "application/octet-stream")));
                properties.Add(new JObject(new JProperty("name", FileSizeProperty), new JProperty("value", contribution.ContentLength.ToString(CultureInfo.InvariantCulture))));
            }
            if (contribution.FileName != null)
                properties.Add(new JObject(new JProperty("name", FileNameProperty), new JProperty("value", contribution.FileName)));
            json.Add("extendedContributionProperties", new JArray(properties));
            return json;
        }

        #endregion
    }
}
