// Stand-in for the team repository server, for tests and the example: what the client asks of the
// history of files (annotate) and of a group of change sets (change summary).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// <c>IFilesystemRichClientRestService.getBlame</c> (see <see cref="RichFilesystemService"/>) and
    /// <c>IScmRichClientRestService.postGetConsolidatedChanges</c>/<c>postGetConsolidatedParentPaths</c>,
    /// answered from <see cref="ScmData"/>.
    /// </summary>
    internal static class ScmFileServices
    {
        public const string RichFilesystemService = "com.ibm.team.filesystem.common.internal.rest.IFilesystemRichClientRestService";

        public static void Register(ServiceRegistry registry, ScmData scm)
        {
            // string[] getBlame(ParmsGetBlame { workspaceItemId, componentItemId | baselineItemId,
            // fileItemId }): for each line of the file as the workspace (or baseline) has it, the
            // change set that brought the line in. Lines split as the client's blame calculator
            // splits them (CR, LF or CRLF; the text after the last one is a line too).
            registry.Get(RichFilesystemService, "blame", call =>
            {
                lock (scm.Sync)
                {
                    ScmConfiguration configuration;
                    string baselineId = call.Get("baselineItemId");
                    if (baselineId != null)
                    {
                        ScmBaselineRecord baseline = scm.Baselines.FirstOrDefault(b => b.ItemId == baselineId);
                        if (baseline == null)
                            throw ServiceFault.ItemNotFound("Baseline", baselineId);
                        configuration = baseline.Configuration;
                    }
                    else
                    {
                        configuration = scm.RequireConfiguration(scm.RequireWorkspace(call.Require("workspaceItemId")), call.Require("componentItemId"));
                    }
                    string fileId = call.Require("fileItemId");
                    string stateId;
                    if (!configuration.States.TryGetValue(fileId, out stateId) || scm.RequireVersionable(fileId).Kind != ScmVersionableRecord.File)
                        throw ServiceFault.ItemNotFound("FileItem", fileId);
                    List<string> lines = new List<string>();
                    List<string> blame = new List<string>();
                    foreach (string changeSetId in configuration.History)
                    {
                        ScmChange change = scm.RequireChangeSet(changeSetId).Changes.FirstOrDefault(c => c.ItemId == fileId && c.AfterStateId != null);
                        if (change == null)
                            continue;
                        List<string> next = Lines(scm.StateOf(fileId, change.AfterStateId).Content);
                        blame = Carry(lines, blame, next, changeSetId);
                        lines = next;
                    }
                    List<string> current = Lines(scm.StateOf(fileId, stateId).Content);
                    if (!current.SequenceEqual(lines))
                        blame = Carry(lines, blame, current, null);
                    return ReturnValue.Primitive("string", new JArray(blame.Cast<object>().ToArray()));
                }
            });

            RegisterChangeSummary(registry, scm);
        }

        /// <summary>The change kinds of a consolidated change, as bits.</summary>
        private const int Add = 1, Modify = 2, Rename = 4, Reparent = 8, Delete = 16;

        private static void RegisterChangeSummary(ServiceRegistry registry, ScmData scm)
        {
            // ScmConsolidatedChangesReport postGetConsolidatedChanges(ParmsGetConsolidatedChanges {
            // changeSetIds[], nextPageDescriptor }): for each component, every versionable the
            // change sets change, with its changes in the order of the change sets, what kinds of
            // change they make together, its names and parent folders; the change sets; and for
            // each parent folder the items below it. One page holds it all.
            registry.Post(ScmServices.ScmRichService, "getConsolidatedChanges", call =>
            {
                lock (scm.Sync)
                {
                    List<ScmChangeSetRecord> changeSets = call.GetAll("changeSetIds").Distinct().Select(scm.RequireChangeSet).ToList();
                    JArray reports = new JArray();
                    foreach (IGrouping<string, ScmChangeSetRecord> byComponent in changeSets.GroupBy(c => c.ComponentId))
                        reports.Add(ComponentReport(scm, byComponent.Key, byComponent.ToList()));
                    // Nothing is ever inaccessible here. The counts are always zero and the list
                    // is always empty, because the stub checks no read permissions. The server
                    // instead counts the components and change sets the caller may not read.
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmConsolidatedChangesReport", new JObject(
                        new JProperty("reports", reports),
                        new JProperty("inaccessibleComponentCount", 0),
                        new JProperty("inaccessibleChangeSetIds", new JArray())));
                }
            });

            // ScmConsolidatedChangeSetsPathReport postGetConsolidatedParentPaths(ParmsConsolidatedParentPaths
            // { contextItemId, changeSetIds[], parentIds[], changedParentIds[] }): the path of each
            // parent folder, in the context workspace when it has the folder, else as the states of
            // the change sets place it.
            registry.Post(ScmServices.ScmRichService, "getConsolidatedParentPaths", call =>
            {
                lock (scm.Sync)
                {
                    List<ScmChangeSetRecord> changeSets = call.GetAll("changeSetIds").Distinct().Select(scm.RequireChangeSet).ToList();
                    if (changeSets.Count == 0)
                        throw ServiceFault.BadParameter("No change sets.");
                    string componentId = changeSets[0].ComponentId;
                    string contextId = call.Get("contextItemId");
                    ScmWorkspaceRecord context = contextId != null ? scm.WorkspaceById(contextId) : null;
                    ScmConfiguration configuration = context != null ? context.Configurations.FirstOrDefault(c => c.ComponentId == componentId) : null;
                    JArray infos = new JArray();
                    foreach (string parentId in call.GetAll("parentIds").Concat(call.GetAll("changedParentIds")).Distinct())
                    {
                        string inContext = configuration != null ? scm.PathOf(configuration, parentId) : null;
                        List<string> paths = new List<string>();
                        if (inContext != null)
                            paths.Add("/" + inContext);
                        string fromChanges = PathFromStates(scm, changeSets, parentId);
                        if (fromChanges != null && !paths.Contains(fromChanges))
                            paths.Add(fromChanges);
                        infos.Add(new JObject(
                            new JProperty("itemId", parentId),
                            new JProperty("possiblePaths", new JArray(paths.Cast<object>().ToArray())),
                            new JProperty("pathInContext", inContext != null),
                            new JProperty("bestPathIndex", 0)));
                    }
                    return ReturnValue.Object(ScmDtoJson.RichDtoNamespace + ".ScmConsolidatedChangeSetsPathReport", new JObject(
                        new JProperty("parentPathInfos", infos),
                        new JProperty("componentId", componentId)));
                }
            });
        }

        private static JObject ComponentReport(ScmData scm, string componentId, List<ScmChangeSetRecord> changeSets)
        {
            JArray items = new JArray();
            Dictionary<string, List<int>> parents = new Dictionary<string, List<int>>(StringComparer.Ordinal);
            foreach (IGrouping<string, KeyValuePair<ScmChangeSetRecord, ScmChange>> byItem in changeSets
                .SelectMany(cs => cs.Changes.Select(c => new KeyValuePair<ScmChangeSetRecord, ScmChange>(cs, c))).GroupBy(p => p.Value.ItemId))
            {
                ScmVersionableRecord versionable = scm.RequireVersionable(byItem.Key);
                List<string> names = new List<string>();
                List<string> parentIds = new List<string>();
                Func<string, JObject> stateInfo = stateId =>
                {
                    if (stateId == null)
                        return null;
                    ScmVersionableState state = scm.StateOf(byItem.Key, stateId);
                    if (!names.Contains(state.Name))
                        names.Add(state.Name);
                    if (!parentIds.Contains(state.ParentId))
                        parentIds.Add(state.ParentId);
                    return new JObject(
                        new JProperty("stateId", stateId),
                        new JProperty("nameIndex", names.IndexOf(state.Name)),
                        new JProperty("parentIndex", parentIds.IndexOf(state.ParentId)));
                };
                JArray changes = new JArray();
                int kinds = 0;
                bool single = true;
                string previous = null;
                foreach (KeyValuePair<ScmChangeSetRecord, ScmChange> pair in byItem)
                {
                    ScmChange change = pair.Value;
                    int kind = Kind(scm, change);
                    kinds |= kind;
                    if (changes.Count > 0 && previous != change.BeforeStateId)
                        single = false;
                    previous = change.AfterStateId;
                    int index = changes.Count;
                    changes.Add(new JObject(
                        new JProperty("changeSetId", pair.Key.ItemId),
                        new JProperty("kind", kind),
                        new JProperty("beforeState", stateInfo(change.BeforeStateId)),
                        new JProperty("afterState", stateInfo(change.AfterStateId)),
                        new JProperty("mergeStates", new JArray(change.MergeStateIds.Select(stateInfo).Cast<object>().ToArray())),
                        new JProperty("predecessorIndices", new JArray(index > 0 ? new object[] { index - 1 } : new object[0])),
                        new JProperty("sucessorIndices", new JArray(index < byItem.Count() - 1 ? new object[] { index + 1 } : new object[0]))));
                }
                ScmChange first = byItem.First().Value, last = byItem.Last().Value;
                // The kinds together: an item added and deleted again is neither.
                if (first.BeforeStateId == null && last.AfterStateId != null)
                    kinds = (kinds | Add) & ~Delete;
                else if (first.BeforeStateId != null && last.AfterStateId == null)
                    kinds = (kinds | Delete) & ~Add;
                JObject firstState = changes.First()["beforeState"] as JObject ?? changes.First()["afterState"] as JObject;
                JObject lastState = changes.Last()["afterState"] as JObject ?? changes.Last()["beforeState"] as JObject;
                int itemIndex = items.Count;
                foreach (string parentId in parentIds.Where(p => p != null))
                {
                    List<int> affected;
                    if (!parents.TryGetValue(parentId, out affected))
                        parents[parentId] = affected = new List<int>();
                    affected.Add(itemIndex);
                }
                bool folder = versionable.Kind == ScmVersionableRecord.Folder;
                items.Add(new JObject(
                    new JProperty("handle", ScmDtoJson.ScmHandle(byItem.Key, folder ? "Folder" : "FileItem", folder ? "com.ibm.team.scm" : "com.ibm.team.filesystem")),
                    new JProperty("mergeCount", byItem.Sum(p => p.Value.MergeStateIds.Count)),
                    new JProperty("kind", kinds),
                    new JProperty("singleLineOfDescent", single),
                    new JProperty("uniqueStartingState", first.BeforeStateId),
                    new JProperty("uniqueEndingState", last.AfterStateId),
                    new JProperty("parentIds", new JArray(parentIds.Cast<object>().ToArray())),
                    new JProperty("names", new JArray(names.Cast<object>().ToArray())),
                    new JProperty("changes", changes),
                    new JProperty("initialNameIndex", (int)firstState["nameIndex"]),
                    new JProperty("finalNameIndex", (int)lastState["nameIndex"]),
                    new JProperty("initialParentIndex", (int)firstState["parentIndex"]),
                    new JProperty("finalParentIndex", (int)lastState["parentIndex"])));
            }
            ScmComponentRecord component = scm.RequireComponent(componentId);
            // Each component report is always marked complete, with an inaccessible count of zero
            // and a next page descriptor of zero, because this stub neither splits results into
            // pages nor checks permissions.
            return new JObject(
                new JProperty("itemChanges", items),
                new JProperty("changeSetInfos", new JArray(changeSets.Select(cs => new JObject(
                    new JProperty("itemId", cs.ItemId),
                    new JProperty("comment", cs.Comment),
                    new JProperty("author", ScmDtoJson.ScmHandle(cs.AuthorItemId, "Contributor", "com.ibm.team.repository")),
                    new JProperty("lastChangeDate", Wire.Date(cs.Modified)),
                    new JProperty("active", cs.Active))).Cast<object>().ToArray())),
                new JProperty("parentInfos", new JArray(parents.Select(p => new JObject(
                    new JProperty("itemId", p.Key),
                    new JProperty("affectedItemIndices", new JArray(p.Value.Cast<object>().ToArray())))).Cast<object>().ToArray())),
                new JProperty("complete", true),
                new JProperty("inaccessibleCount", 0L),
                new JProperty("nextPageDescriptor", 0),
                new JProperty("componentName", component.Name),
                new JProperty("componentId", componentId));
        }

        /// <summary>The kinds of one change: added, deleted, or a new content, name or parent.</summary>
        private static int Kind(ScmData scm, ScmChange change)
        {
            if (change.BeforeStateId == null)
                return Add;
            if (change.AfterStateId == null)
                return Delete;
            ScmVersionableState before = scm.StateOf(change.ItemId, change.BeforeStateId);
            ScmVersionableState after = scm.StateOf(change.ItemId, change.AfterStateId);
            int kind = 0;
            if (before.ContentHash != after.ContentHash)
                kind |= Modify;
            if (before.Name != after.Name)
                kind |= Rename;
            if (before.ParentId != after.ParentId)
                kind |= Reparent;
            return kind;
        }

        /// <summary>The path of a folder as the last states the change sets give it and its parents place it ('/' first), or null.</summary>
        private static string PathFromStates(ScmData scm, List<ScmChangeSetRecord> changeSets, string folderId)
        {
            List<string> names = new List<string>();
            string current = folderId;
            for (int depth = 0; current != null && depth < 1000; depth++)
            {
                ScmVersionableRecord versionable;
                if (!scm.Versionables.TryGetValue(current, out versionable))
                    return null;
                string stateId = changeSets.SelectMany(cs => cs.Changes).Where(c => c.ItemId == current && c.AfterStateId != null).Select(c => c.AfterStateId).LastOrDefault()
                    ?? versionable.States.Values.OrderBy(s => s.Modified).Select(s => s.StateId).LastOrDefault();
                if (stateId == null)
                    return null;
                ScmVersionableState state = versionable.States[stateId];
                if (state.ParentId == null)
                    break;
                names.Insert(0, state.Name);
                current = state.ParentId;
            }
            return "/" + string.Join("/", names);
        }

        private static List<string> Lines(byte[] content)
        {
            return Regex.Split(Encoding.UTF8.GetString(content ?? new byte[0]), "\r\n|\r|\n").ToList();
        }

        /// <summary>
        /// The blame of the new lines: a line the old text has too (in their longest common
        /// subsequence) keeps its change set, any other gets <paramref name="changeSetId"/>.
        /// </summary>
        private static List<string> Carry(List<string> oldLines, List<string> oldBlame, List<string> newLines, string changeSetId)
        {
            int[,] common = new int[oldLines.Count + 1, newLines.Count + 1];
            for (int i = oldLines.Count - 1; i >= 0; i--)
            {
                for (int j = newLines.Count - 1; j >= 0; j--)
                    common[i, j] = oldLines[i] == newLines[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
            }
            List<string> blame = new List<string>();
            int o = 0;
            for (int n = 0; n < newLines.Count; n++)
            {
                while (o < oldLines.Count && oldLines[o] != newLines[n] && common[o + 1, n] >= common[o, n + 1])
                    o++;
                if (o < oldLines.Count && oldLines[o] == newLines[n] && common[o, n] == common[o + 1, n + 1] + 1)
                    blame.Add(oldBlame[o++]);
                else
                    blame.Add(changeSetId);
            }
            return blame;
        }
    }
}
