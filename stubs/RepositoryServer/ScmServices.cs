// Stand-in for the team repository server, for tests and the example: the source-control services the
// client calls directly (workspaces and streams, components, baselines, snapshots, locks, history).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The methods of <c>IScmRestService</c> (see <see cref="ScmRestService"/>) and
    /// <c>IScmRichClientRestService</c> (see <see cref="ScmRichService"/>) that the client's
    /// <c>ScmClient</c> calls, answered from <see cref="ScmData"/>. A repository workspace is seen
    /// by its owner, or by everyone when its read scope is public; streams are seen by everyone.
    /// The operations service of the daemon stand-in is registered here too (see <see cref="ScmOperations"/>),
    /// and the services of file history and change summaries (see <see cref="ScmFileServices"/>).
    /// </summary>
    internal static class ScmServices
    {
        public const string ScmRestService = "com.ibm.team.scm.common.internal.rest.IScmRestService";
        public const string ScmRichService = "com.ibm.team.scm.common.internal.rest.IScmRichClientRestService";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            ScmOperations.Register(registry, scm);
            ScmFileServices.Register(registry, scm);
            ScmQueryServices.Register(registry, scm);

            // WorkspaceListDTO getWorkspaces(ParmsGetWorkspaces { ownerItemId, projectAreaItemId }):
            // the owner's workspaces; the streams of a project area (and its team areas); else every
            // workspace the caller sees.
            registry.Get(ScmRestService, "workspaces", call =>
            {
                string ownerItemId = call.Get("ownerItemId");
                string projectAreaItemId = call.Get("projectAreaItemId");
                lock (scm.Sync)
                {
                    IEnumerable<ScmWorkspaceRecord> found = Visible(scm, call.User);
                    if (projectAreaItemId != null)
                        found = found.Where(w => w.IsStream && ProjectAreaOf(scm, w.OwnerItemId) == projectAreaItemId);
                    else if (ownerItemId != null)
                        found = found.Where(w => !w.IsStream && w.OwnerItemId == ownerItemId);
                    else
                        found = found.Where(w => !w.IsStream);
                    return WorkspaceList(scm, found);
                }
            });

            // WorkspaceListDTO getWorkspacesByName(ParmsGetWorkspacesByName { nameFilter, matchWorkspaces,
            // matchStreams, matchOwners, count }): '*' stands for any characters; with matchOwners the
            // owner's name may match instead.
            registry.Get(ScmRestService, "workspacesByName", call =>
            {
                Regex pattern = NamePattern(call.Get("nameFilter"));
                bool workspaces = call.GetBool("matchWorkspaces", true);
                bool streams = call.GetBool("matchStreams", true);
                bool owners = call.GetBool("matchOwners", false);
                int count = GetInt(call, "count") ?? int.MaxValue;
                lock (scm.Sync)
                {
                    IEnumerable<ScmWorkspaceRecord> found = Visible(scm, call.User)
                        .Where(w => w.IsStream ? streams : workspaces)
                        .Where(w => pattern.IsMatch(w.Name) || (owners && pattern.IsMatch(ScmJson.OwnerName(scm, w.OwnerItemId) ?? string.Empty)))
                        .Take(Math.Max(0, count));
                    return WorkspaceList(scm, found);
                }
            });

            // WorkspaceDTO getWorkspace(ParmsGetWorkspace { workspaceItemId })
            registry.Get(ScmRestService, "workspace", call =>
            {
                lock (scm.Sync)
                {
                    return ReturnValue.Object(ScmDtoJson.RestDtoNamespace + ".WorkspaceDTO",
                        ScmDtoJson.WorkspaceDto(scm, RequireVisible(scm, call.User, call.Require("workspaceItemId"))));
                }
            });

            // ComponentizedFolderEntryReport[] getBatchChildEntriesForRoot(ParmsGetBatchChildEntriesForRoot
            // { workspaceItemId }): for each component, the entries of its root folder.
            registry.Get(ScmRestService, "batchChildEntriesForRoot", call =>
            {
                lock (scm.Sync)
                {
                    ScmWorkspaceRecord workspace = RequireVisible(scm, call.User, call.Require("workspaceItemId"));
                    return ReturnValue.Array(ScmDtoJson.ScmNamespace + ".dto.ComponentizedFolderEntryReport", workspace.Configurations.Select(configuration =>
                    {
                        string rootId = scm.RequireComponent(configuration.ComponentId).RootFolderId;
                        return new JObject(
                            new JProperty("component", ScmDtoJson.Handle(ScmDtoJson.ComponentHandleType, configuration.ComponentId)),
                            new JProperty("report", new JObject(new JProperty("entries", new JArray(Children(scm, configuration, rootId)
                                .Select(child => new JObject(
                                    new JProperty("key", child.Name),
                                    new JProperty("value", VersionableHandle(scm, child.ItemId, child.StateId))))
                                .Cast<object>().ToArray())))));
                    }));
                }
            });

            // ScmItemHistory getItemHistory(ParmsGetItemHistory { contextItemId, componentItemId,
            // versionableItemId, desiredPageSize }): the change sets of the workspace (or stream)
            // that changed the versionable (the whole component without one), newest first.
            registry.Get(ScmRichService, "itemHistory", call =>
            {
                lock (scm.Sync)
                {
                    ScmWorkspaceRecord workspace = RequireVisible(scm, call.User, call.Require("contextItemId"));
                    ScmConfiguration configuration = scm.RequireConfiguration(workspace, call.Require("componentItemId"));
                    string itemId = call.Get("versionableItemId");
                    JObject json = new JObject(
                        new JProperty("componentItemId", configuration.ComponentId),
                        new JProperty("context", ScmDtoJson.ScmHandle(workspace.ItemId, "Workspace", "com.ibm.team.scm")),
                        new JProperty("historyEntries", HistoryEntries(scm, configuration.History, itemId, GetInt(call, "desiredPageSize"))));
                    if (itemId != null)
                    {
                        ScmVersionableRecord versionable = scm.RequireVersionable(itemId);
                        string path = scm.PathOf(configuration, itemId);
                        json.Add("currentPath", path != null ? new JArray(path.Split('/').Cast<object>().ToArray()) : null);
                        json.Add("versionableItem", ScmDtoJson.ScmHandle(itemId, versionable.Kind == ScmVersionableRecord.Folder ? "Folder" : "FileItem",
                            versionable.Kind == ScmVersionableRecord.Folder ? "com.ibm.team.scm" : "com.ibm.team.filesystem"));
                    }
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmItemHistory", json);
                }
            });

            // ScmItemHistory getAllInRepositoryItemHistory(ParmsGetAllInRepositoryItemHistory {
            // componentItemId, versionableItemId, desiredPageSize }): every change set of the
            // component that changed the versionable, wherever it is, newest first.
            registry.Get(ScmRichService, "allInRepositoryItemHistory", call =>
            {
                lock (scm.Sync)
                {
                    string componentId = call.Require("componentItemId");
                    string itemId = call.Get("versionableItemId");
                    List<string> all = scm.ChangeSets.Values.Where(c => c.ComponentId == componentId).OrderBy(c => c.Created).Select(c => c.ItemId).ToList();
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmItemHistory", new JObject(
                        new JProperty("componentItemId", componentId),
                        new JProperty("historyEntries", HistoryEntries(scm, all, itemId, GetInt(call, "desiredPageSize")))));
                }
            });

            // ScmComponentHistory getComponentHistory(ParmsGetComponentHistory { contextItemId,
            // componentItemId, desiredPageSize }): the change sets of the component there, newest first.
            registry.Get(ScmRichService, "componentHistory", call =>
            {
                lock (scm.Sync)
                {
                    ScmWorkspaceRecord workspace = RequireVisible(scm, call.User, call.Require("contextItemId"));
                    ScmConfiguration configuration = scm.RequireConfiguration(workspace, call.Require("componentItemId"));
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmComponentHistory", new JObject(
                        new JProperty("componentItemId", configuration.ComponentId),
                        new JProperty("context", ScmDtoJson.ScmHandle(workspace.ItemId, "Workspace", "com.ibm.team.scm")),
                        new JProperty("historyEntries", HistoryEntries(scm, configuration.History, null, GetInt(call, "desiredPageSize")))));
                }
            });

            // ScmChangeSetList getChangeSets / postGetChangeSets(ParmsGetChangeSets { changeSetItemIds,
            // excludeChanges }): the change sets with their changes.
            ServiceHandler changeSets = call =>
            {
                bool excludeChanges = call.GetBool("excludeChanges", false);
                lock (scm.Sync)
                {
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmChangeSetList", new JObject(new JProperty("changeSets",
                        new JArray(call.GetAll("changeSetItemIds").Select(id => ScmDtoJson.ScmChangeSet(scm, scm.RequireChangeSet(id), excludeChanges)).Cast<object>().ToArray()))));
                }
            };
            registry.Get(ScmRichService, "changeSets", changeSets);
            registry.Post(ScmRichService, "getChangeSets", changeSets);

            // ScmContributorList getContributors(ParmsGetContributors { contributorItemIds })
            registry.Get(ScmRichService, "contributors", call =>
            {
                lock (scm.Sync)
                {
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmContributorList", new JObject(new JProperty("contributors",
                        new JArray(call.GetAll("contributorItemIds").Select(id =>
                        {
                            UserRecord user = scm.Data.FindUserByItemId(id);
                            if (user == null)
                                throw ServiceFault.ItemNotFound("Contributor", id);
                            return ScmDtoJson.ScmContributor(user);
                        }).Cast<object>().ToArray()))));
                }
            });

            // ScmComponent2List getSearchComponents2(ParmsGetComponentsByOwner { ownerItemNamespace,
            // ownerItemType, ownerItemId, namePattern, exact, ignoreCase, pageSize,
            // lastComponentModifiedDate }): a page of the components, oldest change first.
            registry.Get(ScmRichService, "searchComponents2", call =>
            {
                string ownerItemId = call.Get("ownerItemId");
                string namePattern = call.Get("namePattern");
                bool exact = call.GetBool("exact", false);
                bool ignoreCase = call.GetBool("ignoreCase", false);
                int pageSize = GetInt(call, "pageSize") ?? int.MaxValue;
                string after = call.Get("lastComponentModifiedDate");
                long afterMillis = after != null ? long.Parse(after) : long.MinValue;
                StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                lock (scm.Sync)
                {
                    IEnumerable<ScmComponentRecord> found = scm.Components
                        .Where(c => ownerItemId == null || c.OwnerItemId == ownerItemId)
                        .Where(c => string.IsNullOrEmpty(namePattern) || (exact ? string.Equals(c.Name, namePattern, comparison) : c.Name.IndexOf(namePattern.Trim('*'), comparison) >= 0))
                        .Where(c => ScmDtoJson.Millis(c.Modified) > afterMillis)
                        .OrderBy(c => c.Modified)
                        .Take(Math.Max(1, pageSize));
                    return ComponentList(found);
                }
            });

            // ScmComponent2List getComponents2 / postGetComponents2(ParmsGetComponents { componentItemIds }):
            // the components with these ids, in that order.
            ServiceHandler componentsById = call =>
            {
                lock (scm.Sync)
                {
                    return ComponentList(call.GetAll("componentItemIds").Select(scm.RequireComponent));
                }
            };
            registry.Get(ScmRichService, "components2", componentsById);
            registry.Post(ScmRichService, "getComponents2", componentsById);

            // ScmSnapshotList getSnapshots(ParmsGetSnapshot { snapshotItemIds })
            registry.Get(ScmRichService, "snapshots", call =>
            {
                lock (scm.Sync)
                {
                    return SnapshotList(scm, call.GetAll("snapshotItemIds").Select(id =>
                    {
                        ScmSnapshotRecord snapshot = scm.Snapshots.FirstOrDefault(b => b.ItemId == id);
                        if (snapshot == null)
                            throw ServiceFault.ItemNotFound("BaselineSet", id);
                        return snapshot;
                    }));
                }
            });

            // ScmSnapshotList getSearchSnapshots(ParmsSearchSnapshots { workspaceItemId, baselineSetName,
            // baselineSetNameKind ("exact" | "partial"), maxResultSize }): newest first.
            registry.Get(ScmRichService, "searchSnapshots", call =>
            {
                string workspaceItemId = call.Get("workspaceItemId");
                string name = call.Get("baselineSetName");
                bool partial = call.Get("baselineSetNameKind") != "exact";
                int max = GetInt(call, "maxResultSize") ?? int.MaxValue;
                lock (scm.Sync)
                {
                    return SnapshotList(scm, scm.Snapshots
                        .Where(b => workspaceItemId == null || b.WorkspaceId == workspaceItemId)
                        .Where(b => scm.WorkspaceById(b.WorkspaceId) == null || CanRead(scm.WorkspaceById(b.WorkspaceId), call.User))
                        .Where(b => string.IsNullOrEmpty(name) || (partial
                            ? b.Name.IndexOf(name.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0
                            : string.Equals(b.Name, name, StringComparison.Ordinal)))
                        .OrderByDescending(b => b.Created)
                        .Take(Math.Max(0, max)));
                }
            });

            // BaselineSet[] getBaselineSets(ParmsGetBaselineSets { workspaceItemId }): its snapshots.
            registry.Get(ScmRestService, "baselineSets", call =>
            {
                lock (scm.Sync)
                {
                    ScmWorkspaceRecord workspace = RequireVisible(scm, call.User, call.Require("workspaceItemId"));
                    return ReturnValue.Array(ScmDtoJson.ScmNamespace + ".BaselineSet",
                        scm.Snapshots.Where(b => b.WorkspaceId == workspace.ItemId).Select(ScmDtoJson.BaselineSet));
                }
            });

            // WorkspaceLocks[] getFindLocks(ParmsLockSearchCriteria { streamItemIds, componentItemIds,
            // versionableItemId, lockedByContributorId, length }): per stream, per component, per
            // contributor the locked versionables.
            registry.Get(ScmRestService, "findLocks", call =>
            {
                lock (scm.Sync)
                {
                    List<ScmLockRecord> locks = FindLocks(scm, call);
                    return ReturnValue.Array(ScmDtoJson.ScmNamespace + ".dto.WorkspaceLocks", locks.GroupBy(l => l.StreamId).Select(byStream =>
                        new JObject(
                            new JProperty("workspace", ScmDtoJson.Handle(ScmDtoJson.WorkspaceHandleType, byStream.Key)),
                            new JProperty("componentLocks", new JArray(byStream.GroupBy(l => l.ComponentId).Select(byComponent =>
                                new JObject(
                                    new JProperty("component", ScmDtoJson.Handle(ScmDtoJson.ComponentHandleType, byComponent.Key)),
                                    new JProperty("lockTime", ScmDtoJson.Millis(byComponent.Max(l => l.Date))),
                                    new JProperty("contributorLocks", new JArray(byComponent.GroupBy(l => l.OwnerItemId).Select(byOwner =>
                                        new JObject(
                                            new JProperty("contributor", ScmDtoJson.Handle(ScmDtoJson.ContributorHandleType, byOwner.Key)),
                                            new JProperty("versionables", new JArray(byOwner.Select(l => VersionableHandle(scm, l.VersionableId)).Cast<object>().ToArray()))))
                                        .Cast<object>().ToArray()))))
                                .Cast<object>().ToArray())))));
                }
            });
        }

        /// <summary>
        /// History entries of the change sets (oldest first in <paramref name="history"/>) that
        /// changed the versionable (all when none is named): newest first, at most a page. Each
        /// names the change sets before it that the versionable's states came from.
        /// </summary>
        private static JArray HistoryEntries(ScmData scm, IList<string> history, string itemId, int? pageSize)
        {
            List<ScmChangeSetRecord> touched = history.Select(scm.RequireChangeSet)
                .Where(c => itemId == null || c.Changes.Any(ch => ch.ItemId == itemId)).ToList();
            JArray entries = new JArray();
            for (int i = touched.Count - 1; i >= 0 && entries.Count < (pageSize ?? int.MaxValue); i--)
            {
                ScmChangeSetRecord changeSet = touched[i];
                List<string> predecessors = new List<string>();
                if (itemId != null)
                {
                    ScmChange change = changeSet.Changes.First(ch => ch.ItemId == itemId);
                    foreach (ScmChangeSetRecord earlier in touched.Take(i))
                    {
                        ScmChange before = earlier.Changes.First(ch => ch.ItemId == itemId);
                        if (before.AfterStateId != null && (before.AfterStateId == change.BeforeStateId || change.MergeStateIds.Contains(before.AfterStateId)))
                            predecessors.Add(earlier.ItemId);
                    }
                }
                else if (i > 0)
                {
                    predecessors.Add(touched[i - 1].ItemId);
                }
                entries.Add(new JObject(
                    new JProperty("predecessorChangeSetIds", new JArray(predecessors.Cast<object>().ToArray())),
                    new JProperty("changeSetItemId", changeSet.ItemId),
                    new JProperty("dateAdded", Wire.Date(changeSet.Modified)),
                    new JProperty("addedById", changeSet.AuthorItemId)));
            }
            return entries;
        }

        /// <summary>The states of the versionables directly below a folder in a configuration, by name.</summary>
        internal static List<ScmVersionableState> Children(ScmData scm, ScmConfiguration configuration, string folderId)
        {
            return configuration.States.Select(s => scm.StateOf(s.Key, s.Value))
                .Where(s => s.ParentId == folderId)
                .OrderBy(s => s.Name, StringComparer.Ordinal).ToList();
        }

        /// <summary>The handle of a versionable, with the type name of its kind.</summary>
        internal static JObject VersionableHandle(ScmData scm, string itemId, string stateId = null)
        {
            ScmVersionableRecord versionable = scm.RequireVersionable(itemId);
            return ScmDtoJson.Handle(versionable.Kind == ScmVersionableRecord.Folder ? ScmDtoJson.FolderHandleType : ScmDtoJson.FileItemHandleType, itemId, stateId);
        }

        private static ReturnValue ComponentList(IEnumerable<ScmComponentRecord> components)
        {
            return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmComponent2List", new JObject(
                new JProperty("components", new JArray(components.Select(ScmDtoJson.ScmComponent2).Cast<object>().ToArray()))));
        }

        private static ReturnValue SnapshotList(ScmData scm, IEnumerable<ScmSnapshotRecord> snapshots)
        {
            return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmSnapshotList", new JObject(
                new JProperty("snapshots", new JArray(snapshots.Select(b => ScmDtoJson.ScmSnapshot(scm, b)).Cast<object>().ToArray()))));
        }

        /// <summary>The workspaces and streams the user sees, in the order they were made.</summary>
        internal static IEnumerable<ScmWorkspaceRecord> Visible(ScmData scm, UserRecord user)
        {
            return scm.Workspaces.Where(w => CanRead(w, user)).ToList();
        }

        internal static bool CanRead(ScmWorkspaceRecord workspace, UserRecord user)
        {
            return workspace.IsStream || workspace.OwnerItemId == user.ItemId || workspace.ReadScope == "public_scope";
        }

        /// <summary>The workspace or stream; a 404 ItemNotFound fault when there is none or the user can't see it.</summary>
        internal static ScmWorkspaceRecord RequireVisible(ScmData scm, UserRecord user, string itemId)
        {
            ScmWorkspaceRecord workspace = scm.WorkspaceById(itemId);
            if (workspace == null || !CanRead(workspace, user))
                throw ServiceFault.ItemNotFound("Workspace", itemId);
            return workspace;
        }

        /// <summary>The project area an owner belongs to: itself, the project area of a team area, else null.</summary>
        internal static string ProjectAreaOf(ScmData scm, string ownerItemId)
        {
            ProcessAreaRecord area = ownerItemId != null ? scm.Data.FindArea(ownerItemId) : null;
            return area != null ? area.ProjectAreaId : null;
        }

        private static ReturnValue WorkspaceList(ScmData scm, IEnumerable<ScmWorkspaceRecord> workspaces)
        {
            return ReturnValue.Object(ScmDtoJson.RestDtoNamespace + ".WorkspaceListDTO", new JObject(
                new JProperty("items", new JArray(workspaces.Select(w => ScmDtoJson.WorkspaceListItem(scm, w)).Cast<object>().ToArray()))));
        }

        /// <summary>A name filter as a pattern: case-insensitive, '*' for any characters, the whole name; none matches all.</summary>
        internal static Regex NamePattern(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                filter = "*";
            string body = string.Join(".*", filter.Split('*').Select(Regex.Escape));
            return new Regex("^" + body + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// The locks that a ParmsLockSearchCriteria { streamItemIds, componentItemIds,
        /// versionableItemId, lockedByContributorId, length } finds; the caller holds scm.Sync.
        /// </summary>
        internal static List<ScmLockRecord> FindLocks(ScmData scm, ServiceCall call)
        {
            string[] streams = call.GetAll("streamItemIds");
            string[] components = call.GetAll("componentItemIds");
            string[] versionables = call.GetAll("versionableItemId");
            string lockedBy = call.Get("lockedByContributorId");
            int length = GetInt(call, "length") ?? int.MaxValue;
            return scm.Locks
                .Where(l => streams.Length == 0 || streams.Contains(l.StreamId))
                .Where(l => components.Length == 0 || components.Contains(l.ComponentId))
                .Where(l => versionables.Length == 0 || versionables.Contains(l.VersionableId))
                .Where(l => lockedBy == null || l.OwnerItemId == lockedBy)
                .Take(Math.Max(0, length)).ToList();
        }

        internal static int? GetInt(ServiceCall call, string name)
        {
            string value = call.Get(name);
            int result;
            if (string.IsNullOrEmpty(value))
                return null;
            if (!int.TryParse(value, out result))
                throw ServiceFault.BadParameter("Parameter '" + name + "' is not a number: " + value);
            return result;
        }
    }
}
