// Stand-in for the team repository server, for tests and the example: the work item and query
// services. It holds work items (number, summary, description, type, state, owner, creator, tags,
// comments, links, the history of their saves) and stored queries, and changes them when the client
// saves, links or deletes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The work items of the stand-in and the calls of the work item and query services:
    /// <list type="bullet">
    /// <item><c>IWorkItemRestService.getWorkItemDTO2(itemId | id | projectAreaItemId+typeId, includeAttributes,
    /// includeLinks, includeHistory, attributes)</c> → WorkItemDTO; without an item id or number, a new work item
    /// of the type (not stored)</item>
    /// <item><c>postWorkItem2(itemId, stateId, projectAreaItemId, action, attributeIdentifiers, attributeValues,
    /// updateLinks)</c> → OperationReportDTO: creates (no item id) or saves; a stale state id, an unknown value or
    /// an action the state does not offer gives an error report (severity 4) and changes nothing</item>
    /// <item><c>getValues(attributeName, itemId | projectAreaItemId+typeId, status, actionId)</c> → UIItemDTO[]
    /// for <c>actionValues</c>, <c>internalState</c>, <c>workItemType</c> and <c>owner</c></item>
    /// <item><c>IQueryRestService.getQueriesForOwner</c>, <c>getQuery</c>, <c>postGetResultSet</c> (runs a stored
    /// query), <c>getResults</c> (search by number or text), <c>postDeleteQuery</c></item>
    /// </list>
    /// Every work item follows one workflow: New → In Progress → Resolved, by the actions
    /// <see cref="ActionStartWorking"/>, <see cref="ActionStopWorking"/>, <see cref="ActionResolve"/> and
    /// <see cref="ActionReopen"/>. Unknown item ids give a 404 ItemNotFound fault.
    /// </summary>
    public sealed class WorkItemServices
    {
        public const string WorkItemService = "com.ibm.team.workitem.common.internal.rest.IWorkItemRestService";
        public const string QueryService = "com.ibm.team.workitem.common.internal.rest.IQueryRestService";

        public const string StateNew = "new";
        public const string StateInProgress = "inProgress";
        public const string StateResolved = "resolved";

        /// <summary>
        /// These three states and four actions are fixed here for every type. The real repository
        /// server takes each work item type's workflow from the project area's process
        /// configuration, so other state and action ids can occur there.
        /// </summary>
        public const string ActionStartWorking = "workflow.action.startWorking";
        public const string ActionStopWorking = "workflow.action.stopWorking";
        public const string ActionResolve = "workflow.action.resolve";
        public const string ActionReopen = "workflow.action.reopen";

        private const string RestDto = "com.ibm.team.workitem.rest.dto.";
        private const string QueryDto = "com.ibm.team.workitem.query.rest.dto.";
        private const int SeverityOk = 0;
        private const int SeverityError = 4;

        private static readonly string[] DefaultColumns = { "id", "workItemType", "summary", "owner", "internalState" };

        /// <summary>The states: id, label, group (0 open, 1 in progress, 2 closed).</summary>
        private static readonly Tuple<string, string, int>[] States =
        {
            Tuple.Create(StateNew, "New", 0),
            Tuple.Create(StateInProgress, "In Progress", 1),
            Tuple.Create(StateResolved, "Resolved", 2),
        };

        /// <summary>The actions: id, label, the states it is offered in, the state it leads to.</summary>
        private static readonly Tuple<string, string, string[], string>[] Actions =
        {
            Tuple.Create(ActionStartWorking, "Start Working", new[] { StateNew }, StateInProgress),
            Tuple.Create(ActionStopWorking, "Stop Working", new[] { StateInProgress }, StateNew),
            Tuple.Create(ActionResolve, "Resolve", new[] { StateNew, StateInProgress }, StateResolved),
            Tuple.Create(ActionReopen, "Reopen", new[] { StateResolved }, StateNew),
        };

        private readonly RepositoryServer server;
        private readonly RepositoryData data;
        private readonly List<KeyValuePair<string, string>> types = new List<KeyValuePair<string, string>>();
        private readonly List<WorkItemRecord> workItems = new List<WorkItemRecord>();
        private readonly List<QueryRecord> queries = new List<QueryRecord>();
        private int nextId = 1;

        internal WorkItemServices(RepositoryServer server, RepositoryData data, ServiceRegistry registry)
        {
            this.server = server;
            this.data = data;
            // The types here are only the two added below and those added through AddType. The
            // real server reads the work item types from the project area's process configuration.
            types.Add(new KeyValuePair<string, string>("defect", "Defect"));
            types.Add(new KeyValuePair<string, string>("task", "Task"));
            Register(registry);
        }

        #region Data

        /// <summary>Adds a work item type (the stand-in starts with "defect" and "task").</summary>
        public void AddType(string typeId, string label)
        {
            lock (data.Sync)
            {
                types.Add(new KeyValuePair<string, string>(typeId, label ?? typeId));
            }
        }

        /// <summary>Adds a work item in state New; returns its item id (<see cref="Get"/> gives its number).</summary>
        public string AddWorkItem(string projectAreaId, string typeId, string summary, string ownerUserId = null, string creatorUserId = null, string description = null)
        {
            lock (data.Sync)
            {
                ProcessAreaRecord area = data.RequireArea(projectAreaId);
                if (TypeLabel(typeId) == null)
                    throw new ArgumentException("No work item type " + typeId + ".", "typeId");
                UserRecord creator = creatorUserId != null ? data.RequireUser(creatorUserId) : null;
                WorkItemRecord item = NewWorkItem(area.ProjectAreaId, typeId, creator);
                item.Summary = summary ?? string.Empty;
                item.Description = description ?? string.Empty;
                item.OwnerItemId = ownerUserId != null ? data.RequireUser(ownerUserId).ItemId : null;
                item.History[0].Lines.Add("Created");
                workItems.Add(item);
                return item.ItemId;
            }
        }

        /// <summary>Adds a comment as the user wrote it now.</summary>
        public void AddComment(string itemId, string userId, string text)
        {
            lock (data.Sync)
            {
                WorkItemRecord item = RequireWorkItem(itemId);
                item.Comments.Add(new CommentRecord { CreatorItemId = data.RequireUser(userId).ItemId, Created = DateTime.UtcNow, Text = text });
                Touch(item);
            }
        }

        /// <summary>
        /// Adds a query the user owns in the project area; each condition is <c>attribute=value</c>,
        /// <c>attribute!=value</c> or <c>attribute~text</c>, on <c>type</c>, <c>state</c>, <c>owner</c>
        /// (a user id), <c>creator</c>, <c>summary</c> or <c>tags</c>. Returns the query's item id.
        /// </summary>
        public string AddQuery(string projectAreaId, string ownerUserId, string name, params string[] conditions)
        {
            lock (data.Sync)
            {
                QueryRecord query = new QueryRecord
                {
                    ItemId = RepositoryData.NewId(),
                    StateId = RepositoryData.NewId(),
                    ProjectAreaId = data.RequireArea(projectAreaId).ProjectAreaId,
                    OwnerItemId = data.RequireUser(ownerUserId).ItemId,
                    Name = name,
                };
                foreach (string condition in conditions ?? new string[0])
                    query.Conditions.Add(ParseCondition(condition));
                queries.Add(query);
                return query.ItemId;
            }
        }

        /// <summary>A copy of the work item, or null when there is none with this item id.</summary>
        public WorkItemSnapshot Get(string itemId)
        {
            lock (data.Sync)
            {
                WorkItemRecord item = FindWorkItem(itemId);
                if (item == null)
                    return null;
                UserRecord owner = item.OwnerItemId != null ? data.FindUserByItemId(item.OwnerItemId) : null;
                return new WorkItemSnapshot
                {
                    ItemId = item.ItemId,
                    Id = item.Id,
                    StateId = item.StateId,
                    TypeId = item.TypeId,
                    Summary = item.Summary,
                    Description = item.Description,
                    State = item.State,
                    OwnerUserId = owner != null ? owner.UserId : null,
                    Tags = item.Tags,
                    Comments = item.Comments.Select(c => c.Text).ToList().AsReadOnly(),
                    Links = item.Links.Select(l => l.TypeId + " " + l.End + " " + (l.TargetItemId ?? l.Uri)).ToList().AsReadOnly(),
                    HistoryCount = item.History.Count,
                };
            }
        }

        /// <summary>The number of queries stored (deleted ones are gone).</summary>
        public int QueryCount
        {
            get { lock (data.Sync) { return queries.Count; } }
        }

        /// <summary>A new work item in state New; it takes the next number only when it is to be stored.</summary>
        private WorkItemRecord NewWorkItem(string projectAreaId, string typeId, UserRecord creator, bool stored = true)
        {
            DateTime now = DateTime.UtcNow;
            WorkItemRecord item = new WorkItemRecord
            {
                ItemId = RepositoryData.NewId(),
                StateId = RepositoryData.NewId(),
                Id = stored ? nextId++ : 0,
                ProjectAreaId = projectAreaId,
                TypeId = typeId,
                State = StateNew,
                CreatorItemId = creator != null ? creator.ItemId : null,
                Created = now,
                Modified = now,
            };
            item.History.Add(new ChangeRecord { ModifiedByItemId = item.CreatorItemId, Modified = now });
            return item;
        }

        /// <summary>The work item with this item id, or null (callers hold the lock).</summary>
        internal WorkItemRecord FindWorkItem(string itemId)
        {
            return workItems.FirstOrDefault(w => w.ItemId == itemId);
        }

        /// <summary>
        /// What a deliver does to a work item it resolves (callers hold the lock): adds the comment,
        /// when there is one, and takes the resolve action when asked and the state offers it.
        /// Returns whether the work item was resolved.
        /// </summary>
        internal bool CommentAndResolve(string itemId, UserRecord user, string comment, bool resolve)
        {
            WorkItemRecord item = RequireWorkItem(itemId);
            ChangeRecord change = new ChangeRecord { ModifiedByItemId = user.ItemId, Modified = DateTime.UtcNow };
            if (!string.IsNullOrEmpty(comment))
            {
                item.Comments.Add(new CommentRecord { CreatorItemId = user.ItemId, Created = change.Modified, Text = comment });
                change.Lines.Add("Comment added");
            }
            Tuple<string, string, string[], string> step = Actions.First(a => a.Item1 == ActionResolve);
            bool resolved = resolve && step.Item3.Contains(item.State);
            if (resolved)
            {
                change.Lines.Add("Status: " + StateOf(item.State).Item2 + " → " + StateOf(step.Item4).Item2);
                item.State = step.Item4;
            }
            if (change.Lines.Count > 0)
            {
                Touch(item);
                item.History.Add(change);
            }
            return resolved;
        }

        private WorkItemRecord RequireWorkItem(string itemId)
        {
            WorkItemRecord item = FindWorkItem(itemId);
            if (item == null)
                throw new ArgumentException("No work item " + itemId + ".", "itemId");
            return item;
        }

        private static void Touch(WorkItemRecord item)
        {
            item.StateId = RepositoryData.NewId();
            item.Modified = DateTime.UtcNow;
        }

        private static QueryCondition ParseCondition(string text)
        {
            foreach (string op in new[] { "!=", "=", "~" })
            {
                int at = text.IndexOf(op, StringComparison.Ordinal);
                if (at > 0)
                    return new QueryCondition { Attribute = text.Substring(0, at).Trim(), Operator = op, Value = text.Substring(at + op.Length).Trim() };
            }
            throw new ArgumentException("A condition is attribute=value, attribute!=value or attribute~text: " + text, "conditions");
        }

        private string TypeLabel(string typeId)
        {
            return types.Where(t => t.Key == typeId).Select(t => t.Value).FirstOrDefault();
        }

        private static Tuple<string, string, int> StateOf(string stateId)
        {
            return States.FirstOrDefault(s => s.Item1 == stateId);
        }

        #endregion

        #region Registration

        private void Register(ServiceRegistry registry)
        {
            registry.Get(WorkItemService, "workItemDTO2", call =>
            {
                lock (data.Sync)
                {
                    string itemId = call.Get("itemId");
                    string id = call.Get("id");
                    bool attributes = call.GetBool("includeAttributes", true);
                    bool links = call.GetBool("includeLinks", true);
                    bool history = call.GetBool("includeHistory", false);
                    string[] only = call.GetAll("attributes");
                    WorkItemRecord item;
                    if (itemId == null && id == null)
                    {
                        // A new work item of the type, filled in but not stored.
                        ProcessAreaRecord area = FindProjectArea(call.Require("projectAreaItemId"));
                        string typeId = call.Get("typeId") ?? types[0].Key;
                        if (TypeLabel(typeId) == null)
                            throw ServiceFault.ItemNotFound("WorkItemType", typeId);
                        item = NewWorkItem(area.ItemId, typeId, call.User, false);
                        item.ItemId = null;
                    }
                    else
                    {
                        item = FindByItemIdOrNumber(itemId, id);
                    }
                    return ReturnValue.Object(RestDto + "WorkItemDTO", WorkItemDto(item, attributes, links, history, only));
                }
            });

            registry.Post(WorkItemService, "workItem2", call =>
            {
                lock (data.Sync)
                {
                    return ReturnValue.Object(RestDto + "OperationReportDTO", Save(call));
                }
            });

            registry.Get(WorkItemService, "values", call =>
            {
                lock (data.Sync)
                {
                    string itemId = call.Get("itemId");
                    WorkItemRecord item = itemId != null ? FindByItemIdOrNumber(itemId, null) : null;
                    if (item == null)
                        FindProjectArea(call.Require("projectAreaItemId"));
                    string state = call.Get("status") ?? (item != null ? item.State : StateNew);
                    return ReturnValue.Array(QueryDto + "UIItemDTO", Values(call.Require("attributeName"), state));
                }
            });

            registry.Get(QueryService, "queriesForOwner", call =>
            {
                lock (data.Sync)
                {
                    string owner = call.Require("ownerItemId");
                    string ownerItemId = owner == "current" ? call.User.ItemId : owner;
                    string projectAreaId = call.Get("projectAreaItemId");
                    bool count = call.GetBool("includeCount", false);
                    return ReturnValue.Array(QueryDto + "QueryDTO", queries
                        .Where(q => q.OwnerItemId == ownerItemId && (projectAreaId == null || q.ProjectAreaId == projectAreaId))
                        .Select(q => QueryDtoOf(q, call.User, count)));
                }
            });

            registry.Get(QueryService, "query", call =>
            {
                lock (data.Sync)
                {
                    QueryRecord query = RequireQuery(call.Require("itemId"));
                    return ReturnValue.Object(QueryDto + "QueryDTO", QueryDtoOf(query, call.User, call.GetBool("includeCount", false)));
                }
            });

            registry.Post(QueryService, "getResultSet", call =>
            {
                lock (data.Sync)
                {
                    QueryRecord query = RequireQuery(call.Require("itemId"));
                    int start = GetInt(call, "startIndex", 0);
                    int max = GetInt(call, "maxResults", 100);
                    string[] columns = call.GetAll("columnIdentifiers");
                    if (columns.Length == 0)
                        columns = DefaultColumns;
                    List<WorkItemRecord> matches = Run(query);
                    JArray headers = new JArray(columns.Select(c => new JObject(
                        new JProperty("attributeId", c),
                        new JProperty("label", ColumnLabel(c)),
                        new JProperty("isOrderable", true))));
                    JArray rows = new JArray(matches.Skip(start).Take(max).Select(w => new JObject(
                        new JProperty("id", w.Id.ToString(CultureInfo.InvariantCulture)),
                        new JProperty("itemId", w.ItemId),
                        new JProperty("stateId", w.StateId),
                        new JProperty("stateGroup", StateOf(w.State).Item3),
                        new JProperty("labels", new JArray(columns.Select(c => (object)AttributeText(w, c)).ToArray())),
                        new JProperty("locationUri", LocationOf(w)))));
                    return ReturnValue.Object(QueryDto + "ResultSetDTO", new JObject(
                        new JProperty("startIndex", start),
                        new JProperty("totalCount", matches.Count),
                        new JProperty("estimatedTotal", matches.Count),
                        new JProperty("limit", max),
                        new JProperty("headers", headers),
                        new JProperty("rows", rows)));
                }
            });

            registry.Get(QueryService, "results", call =>
            {
                lock (data.Sync)
                {
                    return ReturnValue.Object(RestDto + "WorkItemSummaryPage", Search(call));
                }
            });

            registry.Post(QueryService, "deleteQuery", call =>
            {
                lock (data.Sync)
                {
                    QueryRecord query = RequireQuery(call.Require("uuid"));
                    if (query.OwnerItemId != call.User.ItemId)
                        throw new ServiceFault(403, "com.ibm.team.repository.common.PermissionDeniedException",
                            "Only the owner may delete the query " + query.Name + ".");
                    queries.Remove(query);
                    return ReturnValue.Void();
                }
            });
        }

        private ProcessAreaRecord FindProjectArea(string projectAreaId)
        {
            ProcessAreaRecord area = data.FindArea(projectAreaId);
            if (area == null || !area.IsProjectArea)
                throw ServiceFault.ItemNotFound("ProjectArea", projectAreaId);
            return area;
        }

        private WorkItemRecord FindByItemIdOrNumber(string itemId, string id)
        {
            WorkItemRecord item;
            if (itemId != null)
            {
                item = FindWorkItem(itemId);
            }
            else
            {
                int number;
                item = int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
                    ? workItems.FirstOrDefault(w => w.Id == number)
                    : null;
            }
            if (item == null)
                throw ServiceFault.ItemNotFound("WorkItem", itemId ?? id);
            return item;
        }

        private QueryRecord RequireQuery(string itemId)
        {
            QueryRecord query = queries.FirstOrDefault(q => q.ItemId == itemId);
            if (query == null)
                throw ServiceFault.ItemNotFound("QueryDescriptor", itemId);
            return query;
        }

        private static int GetInt(ServiceCall call, string name, int defaultValue)
        {
            int value;
            string text = call.Get(name);
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Creates or saves a work item. Everything is checked before anything changes, so a
        /// refused save leaves the work item as it was.
        /// </summary>
        private JObject Save(ServiceCall call)
        {
            string itemId = call.Get("itemId");
            string[] ids = call.GetAll("attributeIdentifiers");
            string[] values = call.GetAll("attributeValues");
            if (ids.Length != values.Length)
                throw ServiceFault.BadParameter("attributeIdentifiers and attributeValues differ in length.");
            string action = call.Get("action");

            WorkItemRecord item;
            bool create = string.IsNullOrEmpty(itemId);
            if (create)
            {
                ProcessAreaRecord area = FindProjectArea(call.Require("projectAreaItemId"));
                int typeAt = Array.IndexOf(ids, "workItemType");
                string typeId = typeAt >= 0 ? values[typeAt] : types[0].Key;
                if (TypeLabel(typeId) == null)
                    return Report(SeverityError, "create", "There is no work item type " + typeId + ".", null);
                item = NewWorkItem(area.ItemId, typeId, call.User, false);
            }
            else
            {
                item = FindByItemIdOrNumber(itemId, null);
                string stateId = call.Get("stateId");
                if (!string.IsNullOrEmpty(stateId) && stateId != item.StateId)
                {
                    return Report(SeverityError, "save", "Work item " + item.Id + " was changed by another user since it was read; it was not saved.",
                        null, "Stale data", "The state it was read in is " + stateId + ", the current one is " + item.StateId + ".");
                }
            }

            // Check the new values.
            List<string> changes = new List<string>();
            List<Action> apply = new List<Action>();
            for (int i = 0; i < ids.Length; i++)
            {
                string error = Prepare(item, ids[i], values[i], call.User, changes, apply);
                if (error != null)
                    return Report(SeverityError, create ? "create" : "save", error, null);
            }
            if (!string.IsNullOrEmpty(action))
            {
                Tuple<string, string, string[], string> step = Actions.FirstOrDefault(a => a.Item1 == action);
                string from = item.State;
                if (step == null || !step.Item3.Contains(from))
                    return Report(SeverityError, "save", "The action " + action + " is not offered in the state " + StateOf(from).Item2 + ".", null);
                changes.Add("Status: " + StateOf(from).Item2 + " → " + StateOf(step.Item4).Item2);
                apply.Add(() => item.State = step.Item4);
            }
            List<LinkCommand> linkCommands = new List<LinkCommand>();
            foreach (string text in call.GetAll("updateLinks"))
            {
                LinkCommand command;
                string error = ParseLink(text, item, out command);
                if (error != null)
                    return Report(SeverityError, "save", error, null);
                linkCommands.Add(command);
            }
            if (create && string.IsNullOrEmpty(PendingSummary(item, ids, values)))
                return Report(SeverityError, "create", "A work item needs a summary.", null);

            // Apply them.
            foreach (Action change in apply)
                change();
            foreach (LinkCommand command in linkCommands)
                changes.Add(ApplyLink(item, command));
            if (create)
            {
                item.Id = nextId++;
                item.History[0].Lines.Add("Created");
                workItems.Add(item);
            }
            else if (changes.Count > 0)
            {
                Touch(item);
                ChangeRecord change = new ChangeRecord { ModifiedByItemId = call.User.ItemId, Modified = item.Modified };
                change.Lines.AddRange(changes);
                item.History.Add(change);
            }
            return Report(SeverityOk, create ? "create" : "save", "Work item " + item.Id + " saved.", WorkItemDto(item, true, true, false, new string[0]));
        }

        private static string PendingSummary(WorkItemRecord item, string[] ids, string[] values)
        {
            int at = Array.IndexOf(ids, "summary");
            return at >= 0 ? values[at] : item.Summary;
        }

        /// <summary>Checks one new value; returns an error, or queues the change and its history line.</summary>
        private string Prepare(WorkItemRecord item, string attribute, string value, UserRecord user, List<string> changes, List<Action> apply)
        {
            switch (attribute)
            {
                case "summary":
                    changes.Add("Summary: " + item.Summary + " → " + value);
                    apply.Add(() => item.Summary = value);
                    return null;
                case "description":
                    changes.Add("Description changed");
                    apply.Add(() => item.Description = value);
                    return null;
                case "internalTags":
                    changes.Add("Tags: " + item.Tags + " → " + value);
                    apply.Add(() => item.Tags = value);
                    return null;
                case "workItemType":
                    if (TypeLabel(value) == null)
                        return "There is no work item type " + value + ".";
                    changes.Add("Type: " + TypeLabel(item.TypeId) + " → " + TypeLabel(value));
                    apply.Add(() => item.TypeId = value);
                    return null;
                case "internalState":
                    if (StateOf(value) == null)
                        return "There is no state " + value + ".";
                    changes.Add("Status: " + StateOf(item.State).Item2 + " → " + StateOf(value).Item2);
                    apply.Add(() => item.State = value);
                    return null;
                case "owner":
                    UserRecord owner = string.IsNullOrEmpty(value) ? null : data.FindUserByItemId(value) ?? data.FindUserByUserId(value);
                    if (!string.IsNullOrEmpty(value) && owner == null)
                        return "There is no user " + value + ".";
                    changes.Add("Owned By: " + NameOf(item.OwnerItemId) + " → " + (owner != null ? owner.Name : "Unassigned"));
                    apply.Add(() => item.OwnerItemId = owner != null ? owner.ItemId : null);
                    return null;
                case "internalComments":
                    apply.Add(() => item.Comments.Add(new CommentRecord { CreatorItemId = user.ItemId, Created = DateTime.UtcNow, Text = value }));
                    changes.Add("Comment added");
                    return null;
                default:
                    string old;
                    item.OtherAttributes.TryGetValue(attribute, out old);
                    changes.Add(attribute + ": " + old + " → " + value);
                    apply.Add(() => item.OtherAttributes[attribute] = value);
                    return null;
            }
        }

        private sealed class LinkCommand
        {
            public bool Add;
            public LinkRecord Link;
            public WorkItemRecord Target;
        }

        /// <summary>
        /// A link command as the client sends it: {"cmd":"addLink"|"removeLink","type":..,
        /// "end":"source"|"target","itemId":..,"uri":..,"comment":..}.
        /// </summary>
        private string ParseLink(string text, WorkItemRecord item, out LinkCommand command)
        {
            command = null;
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                return "A link change is not JSON: " + e.Message;
            }
            string cmd = (string)json["cmd"];
            string type = (string)json["type"];
            string end = (string)json["end"] ?? "target";
            string targetItemId = (string)json["itemId"];
            string uri = (string)json["uri"];
            if ((cmd != "addLink" && cmd != "removeLink") || string.IsNullOrEmpty(type) || (targetItemId == null && uri == null))
                return "A link change needs cmd (addLink or removeLink), type, and itemId or uri: " + text;
            if (end != "source" && end != "target")
                return "The end of a link is source or target: " + end;
            WorkItemRecord target = targetItemId != null ? FindWorkItem(targetItemId) : null;
            if (target == item)
                return "A work item can't be linked to itself.";
            command = new LinkCommand
            {
                Add = cmd == "addLink",
                Target = target,
                Link = new LinkRecord { TypeId = type, End = end, TargetItemId = targetItemId, Uri = targetItemId == null ? uri : null, Comment = (string)json["comment"] },
            };
            return null;
        }

        /// <summary>Adds or removes the link here and, for a link to a work item, its other end there.</summary>
        private string ApplyLink(WorkItemRecord item, LinkCommand command)
        {
            LinkRecord link = command.Link;
            string other = command.Target != null ? TypeLabel(command.Target.TypeId) + " " + command.Target.Id : link.Uri ?? link.TargetItemId;
            string label = LinkLabel(link.TypeId);
            if (command.Add)
            {
                if (!item.Links.Any(l => SameLink(l, link)))
                    item.Links.Add(link);
                if (command.Target != null)
                {
                    LinkRecord back = new LinkRecord { TypeId = link.TypeId, End = link.End == "source" ? "target" : "source", TargetItemId = item.ItemId, Comment = link.Comment };
                    if (!command.Target.Links.Any(l => SameLink(l, back)))
                    {
                        command.Target.Links.Add(back);
                        Touch(command.Target);
                    }
                }
                return "Added: " + label + " " + other;
            }
            item.Links.RemoveAll(l => SameLink(l, link));
            if (command.Target != null && command.Target.Links.RemoveAll(l => l.TypeId == link.TypeId && l.TargetItemId == item.ItemId) > 0)
                Touch(command.Target);
            return "Removed: " + label + " " + other;
        }

        private static bool SameLink(LinkRecord a, LinkRecord b)
        {
            return a.TypeId == b.TypeId && a.End == b.End && a.TargetItemId == b.TargetItemId && a.Uri == b.Uri;
        }

        private static string LinkLabel(string typeId)
        {
            int dot = typeId.LastIndexOf('.');
            return dot >= 0 ? typeId.Substring(dot + 1) : typeId;
        }

        private static JObject Report(int severity, string operation, string message, JObject workItem, string infoSummary = null, string infoDescription = null)
        {
            JObject report = new JObject(
                new JProperty("severity", severity),
                new JProperty("operationName", operation),
                new JProperty("message", message));
            report.Add("infos", new JArray(new JObject(
                new JProperty("severity", severity),
                new JProperty("summary", infoSummary ?? message),
                new JProperty("description", infoDescription ?? string.Empty))));
            if (workItem != null)
                report.Add("workItem", workItem);
            return report;
        }

        #endregion

        #region Values, queries and search

        private IEnumerable<JObject> Values(string attributeName, string state)
        {
            switch (attributeName)
            {
                case "actionValues":
                    return Actions.Where(a => a.Item3.Contains(state)).Select(a => UiItem(a.Item1, a.Item2, false));
                case "internalState":
                    return States.Select(s => UiItem(s.Item1, s.Item2, false));
                case "workItemType":
                    return types.Select(t => UiItem(t.Key, t.Value, false));
                case "owner":
                    return data.Users.Where(u => !u.Archived).Select(u => UiItem(u.ItemId, u.Name, false));
                default:
                    return new JObject[0];
            }
        }

        private List<WorkItemRecord> Run(QueryRecord query)
        {
            return workItems
                .Where(w => w.ProjectAreaId == query.ProjectAreaId && query.Conditions.All(c => Meets(w, c)))
                .OrderBy(w => w.Id)
                .ToList();
        }

        private bool Meets(WorkItemRecord item, QueryCondition condition)
        {
            string value;
            switch (condition.Attribute)
            {
                case "type": value = item.TypeId; break;
                case "state": value = item.State; break;
                case "owner": value = UserIdOf(item.OwnerItemId); break;
                case "creator": value = UserIdOf(item.CreatorItemId); break;
                case "summary": value = item.Summary; break;
                case "tags": value = item.Tags; break;
                default: item.OtherAttributes.TryGetValue(condition.Attribute, out value); break;
            }
            value = value ?? string.Empty;
            switch (condition.Operator)
            {
                case "=": return value == condition.Value;
                case "!=": return value != condition.Value;
                default: return value.IndexOf(condition.Value, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        private JObject QueryDtoOf(QueryRecord query, UserRecord user, bool includeCount)
        {
            UserRecord owner = data.FindUserByItemId(query.OwnerItemId);
            JObject json = new JObject(
                new JProperty("itemId", query.ItemId),
                new JProperty("name", query.Name),
                new JProperty("owner", UiItem(query.OwnerItemId, owner != null ? owner.Name : string.Empty, false)),
                new JProperty("description", query.Description),
                new JProperty("isEditable", query.OwnerItemId == user.ItemId),
                new JProperty("projectAreaItemId", query.ProjectAreaId));
            if (includeCount)
                json.Add("currentCount", Run(query).Count);
            return json;
        }

        /// <summary>
        /// The search of <c>getResults</c>: by number (<c>id</c>) in any project area, or by text in
        /// the summary and description within the project area; narrowed by owner and status
        /// (<c>incomplete</c>/<c>open</c>: not resolved, <c>closed</c>: resolved).
        /// </summary>
        private JObject Search(ServiceCall call)
        {
            int start = GetInt(call, "startIndex", 0);
            int max = GetInt(call, "maxResults", 100);
            int[] numbers = call.GetAll("id").Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            string text = call.Get("fullText");
            string projectAreaId = call.Get("projectAreaItemId");
            bool scoped = call.GetBool("scopeToProject", true) && numbers.Length == 0;
            string ownerItemId = call.Get("ownerItemId");
            string status = call.Get("status");
            List<WorkItemRecord> found = workItems
                .Where(w => numbers.Length == 0 || numbers.Contains(w.Id))
                .Where(w => string.IsNullOrEmpty(text)
                    || w.Summary.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                    || w.Description.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(w => !scoped || projectAreaId == null || w.ProjectAreaId == projectAreaId)
                .Where(w => ownerItemId == null || w.OwnerItemId == ownerItemId)
                .Where(w => status == null || (status == "closed") == (w.State == StateResolved))
                .OrderBy(w => w.Id)
                .ToList();
            JArray summaries = new JArray(found.Skip(start).Take(max).Select(w => new JObject(
                new JProperty("workItemItemId", w.ItemId),
                new JProperty("id", w.Id),
                new JProperty("state", w.State),
                new JProperty("stateName", StateOf(w.State).Item2),
                new JProperty("summary", w.Summary),
                new JProperty("ownerItemId", w.OwnerItemId),
                new JProperty("ownerName", NameOf(w.OwnerItemId)),
                new JProperty("creatorItemId", w.CreatorItemId),
                new JProperty("creatorName", NameOf(w.CreatorItemId)),
                new JProperty("modified", Wire.Date(w.Modified)),
                new JProperty("type2", w.TypeId),
                new JProperty("typeName", TypeLabel(w.TypeId)),
                new JProperty("description", w.Description),
                new JProperty("tags", new JArray(w.Tags.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))),
                new JProperty("locationUri", LocationOf(w)))));
            return new JObject(
                new JProperty("startIndex", start),
                new JProperty("totalQueryResultCount", found.Count),
                new JProperty("workItemSummaryDTOs", summaries));
        }

        private static string ColumnLabel(string attributeId)
        {
            switch (attributeId)
            {
                case "id": return "Id";
                case "workItemType": return "Type";
                case "summary": return "Summary";
                case "owner": return "Owned By";
                case "creator": return "Created By";
                case "internalState": return "Status";
                case "description": return "Description";
                case "internalTags": return "Tags";
                default: return attributeId;
            }
        }

        private string AttributeText(WorkItemRecord item, string attributeId)
        {
            switch (attributeId)
            {
                case "id": return item.Id.ToString(CultureInfo.InvariantCulture);
                case "workItemType": return TypeLabel(item.TypeId);
                case "summary": return item.Summary;
                case "owner": return NameOf(item.OwnerItemId);
                case "creator": return NameOf(item.CreatorItemId);
                case "internalState": return StateOf(item.State).Item2;
                case "description": return item.Description;
                case "internalTags": return item.Tags;
                default:
                    string value;
                    return item.OtherAttributes.TryGetValue(attributeId, out value) ? value : string.Empty;
            }
        }

        #endregion

        #region JSON

        private string NameOf(string userItemId)
        {
            UserRecord user = userItemId != null ? data.FindUserByItemId(userItemId) : null;
            return user != null ? user.Name : "Unassigned";
        }

        private string UserIdOf(string userItemId)
        {
            UserRecord user = userItemId != null ? data.FindUserByItemId(userItemId) : null;
            return user != null ? user.UserId : null;
        }

        private string LocationOf(WorkItemRecord item)
        {
            return item.ItemId == null ? null : server.RootUri + "/resource/itemName/com.ibm.team.workitem.WorkItem/" + item.Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A UIItemDTO; it names its class where it is held as an attribute value.</summary>
        private static JObject UiItem(string id, string label, bool withTypeName)
        {
            JObject json = new JObject(new JProperty("label", label), new JProperty("id", id));
            if (withTypeName)
                json.Add(Wire.TypeNameKey, QueryDto + "UIItemDTO");
            return json;
        }

        private static JObject Content(string text, bool withTypeName)
        {
            JObject json = new JObject(new JProperty("content", text ?? string.Empty), new JProperty("isHTML", false));
            if (withTypeName)
                json.Add(Wire.TypeNameKey, RestDto + "ContentDTO");
            return json;
        }

        /// <summary>A workitem.rest.dto.ContributorDTO.</summary>
        private JObject Contributor(string userItemId)
        {
            UserRecord user = userItemId != null ? data.FindUserByItemId(userItemId) : null;
            if (user == null)
                return null;
            return new JObject(
                new JProperty("id", user.UserId),
                new JProperty("itemId", user.ItemId),
                new JProperty("userId", user.UserId),
                new JProperty("name", user.Name),
                new JProperty("label", user.Name),
                new JProperty("emailAddress", user.EmailAddress));
        }

        private JObject WorkItemDto(WorkItemRecord item, bool attributes, bool links, bool history, string[] onlyAttributes)
        {
            Tuple<string, string, int> state = StateOf(item.State);
            ProcessAreaRecord area = data.FindArea(item.ProjectAreaId);
            JObject json = new JObject(
                new JProperty("itemId", item.ItemId),
                new JProperty("stateId", item.StateId),
                new JProperty("id", item.Id),
                new JProperty("summary", item.Summary),
                new JProperty("state", UiItem(state.Item1, state.Item2, false)),
                new JProperty("description", item.Description),
                new JProperty("workItemType", UiItem(item.TypeId, TypeLabel(item.TypeId), false)),
                new JProperty("creationDate", Wire.Date(item.Created)),
                new JProperty("tags", item.Tags),
                new JProperty("owner", UiItem(item.OwnerItemId, NameOf(item.OwnerItemId), false)),
                new JProperty("projectArea", UiItem(item.ProjectAreaId, area != null ? area.Name : string.Empty, false)));
            JObject creator = Contributor(item.CreatorItemId);
            if (creator != null)
                json.Add("creator", creator);
            json.Add("comments", new JArray(item.Comments.Select(c => new JObject(
                new JProperty("content", c.Text),
                new JProperty("isHTML", false),
                new JProperty("creator", Contributor(c.CreatorItemId)),
                new JProperty("creationDate", Wire.Date(c.Created))))));
            if (links)
                json.Add("linkTypes", LinkTypes(item));
            if (attributes)
                json.Add("attributes", Attributes(item, state, area, onlyAttributes));
            if (history)
            {
                json.Add("changes", new JArray(item.History.Select(h => new JObject(
                    new JProperty("content", string.Join("\n", h.Lines)),
                    new JProperty("isHTML", false),
                    new JProperty("modifiedBy", Contributor(h.ModifiedByItemId)),
                    new JProperty("modifiedDate", Wire.Date(h.Modified))))));
            }
            json.Add("locationUri", LocationOf(item));
            return json;
        }

        private JArray Attributes(WorkItemRecord item, Tuple<string, string, int> state, ProcessAreaRecord area, string[] only)
        {
            List<KeyValuePair<string, JObject>> entries = new List<KeyValuePair<string, JObject>>
            {
                new KeyValuePair<string, JObject>("id", UiItem(item.Id.ToString(CultureInfo.InvariantCulture), item.Id.ToString(CultureInfo.InvariantCulture), true)),
                new KeyValuePair<string, JObject>("summary", Content(item.Summary, true)),
                new KeyValuePair<string, JObject>("description", Content(item.Description, true)),
                new KeyValuePair<string, JObject>("workItemType", UiItem(item.TypeId, TypeLabel(item.TypeId), true)),
                new KeyValuePair<string, JObject>("internalState", UiItem(state.Item1, state.Item2, true)),
                new KeyValuePair<string, JObject>("owner", UiItem(item.OwnerItemId, NameOf(item.OwnerItemId), true)),
                new KeyValuePair<string, JObject>("projectArea", UiItem(item.ProjectAreaId, area != null ? area.Name : string.Empty, true)),
                new KeyValuePair<string, JObject>("internalTags", Content(item.Tags, true)),
            };
            foreach (KeyValuePair<string, string> other in item.OtherAttributes)
                entries.Add(new KeyValuePair<string, JObject>(other.Key, Content(other.Value, true)));
            return new JArray(entries
                .Where(e => only == null || only.Length == 0 || only.Contains(e.Key))
                .Select(e => new JObject(new JProperty("key", e.Key), new JProperty("value", e.Value))));
        }

        /// <summary>The links grouped by type and end, as LinkTypeDTOs with their LinkDTOs.</summary>
        private JArray LinkTypes(WorkItemRecord item)
        {
            return new JArray(item.Links
                .GroupBy(l => l.TypeId + " " + l.End)
                .Select(g => new JObject(
                    new JProperty("id", g.First().TypeId),
                    new JProperty("displayName", LinkLabel(g.First().TypeId)),
                    new JProperty("isSource", g.First().End == "source"),
                    new JProperty("itemType", g.All(l => FindWorkItem(l.TargetItemId) != null) ? "WorkItem" : "Item"),
                    new JProperty("isUserDeleteable", true),
                    new JProperty("isUserWriteable", true),
                    new JProperty("linkDTOs", new JArray(g.Select(l => LinkDto(l)))))));
        }

        private JObject LinkDto(LinkRecord link)
        {
            WorkItemRecord target = link.TargetItemId != null ? FindWorkItem(link.TargetItemId) : null;
            JObject json = new JObject(new JProperty("itemId", link.TargetItemId));
            string comment = link.Comment ?? (target != null ? TypeLabel(target.TypeId) + " " + target.Id + ": " + target.Summary : null);
            if (comment != null)
                json.Add("comment", comment);
            string url = target != null ? LocationOf(target) : link.Uri;
            if (url != null)
                json.Add("url", url);
            return json;
        }

        #endregion
    }
}
