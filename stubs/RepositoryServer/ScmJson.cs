// Stand-in for the team repository server, for tests and the example: the JSON of the operations
// service the daemon stand-in reads.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The objects of <see cref="ScmOperations"/>: a workspace with its flows and component
    /// configurations, a versionable state, a change set, a conflict, a baseline, a snapshot.
    /// Callers hold the lock of the data.
    /// </summary>
    internal static class ScmJson
    {
        public static JObject Workspace(ScmData scm, ScmWorkspaceRecord workspace)
        {
            JArray flows = new JArray();
            foreach (ScmFlow flow in workspace.Flows)
            {
                ScmWorkspaceRecord target = scm.WorkspaceById(flow.TargetId);
                flows.Add(new JObject(
                    new JProperty("targetId", flow.TargetId),
                    new JProperty("targetName", target != null ? target.Name : null),
                    new JProperty("targetStream", target != null && target.IsStream),
                    new JProperty("incoming", flow.Incoming),
                    new JProperty("outgoing", flow.Outgoing),
                    new JProperty("defaultIncoming", flow.DefaultIncoming),
                    new JProperty("defaultOutgoing", flow.DefaultOutgoing),
                    new JProperty("currentIncoming", flow.CurrentIncoming),
                    new JProperty("currentOutgoing", flow.CurrentOutgoing)));
            }
            JArray components = new JArray();
            foreach (ScmConfiguration configuration in workspace.Configurations)
            {
                ScmComponentRecord component = scm.RequireComponent(configuration.ComponentId);
                ScmBaselineRecord baseline = scm.Baselines.FirstOrDefault(b => b.ItemId == configuration.BaselineId);
                components.Add(new JObject(
                    new JProperty("componentId", component.ItemId),
                    new JProperty("name", component.Name),
                    new JProperty("rootFolderId", component.RootFolderId),
                    new JProperty("history", new JArray(configuration.History.Cast<object>().ToArray())),
                    new JProperty("active", new JArray(configuration.History.Where(id => scm.RequireChangeSet(id).Active).Cast<object>().ToArray())),
                    new JProperty("current", CurrentChangeSet(scm, configuration)),
                    new JProperty("acceptQueueSize", configuration.AcceptQueue.Count),
                    new JProperty("suspended", new JArray(workspace.Suspended.Where(id => scm.RequireChangeSet(id).ComponentId == configuration.ComponentId).Cast<object>().ToArray())),
                    new JProperty("ownerItemId", component.OwnerItemId),
                    new JProperty("ownerType", component.OwnerType),
                    new JProperty("baseline", baseline != null ? Baseline(scm, baseline) : null),
                    new JProperty("atBaseline", baseline != null && baseline.Configuration.History.SequenceEqual(configuration.History)),
                    new JProperty("conflicts", new JArray(configuration.Conflicts.Values.Select(c => Conflict(scm, configuration, c)).Cast<object>().ToArray()))));
            }
            return new JObject(
                new JProperty("itemId", workspace.ItemId),
                new JProperty("stateId", workspace.StateId),
                new JProperty("name", workspace.Name),
                new JProperty("description", workspace.Description),
                new JProperty("stream", workspace.IsStream),
                new JProperty("ownerItemId", workspace.OwnerItemId),
                new JProperty("ownerType", workspace.OwnerType),
                new JProperty("ownerName", OwnerName(scm, workspace.OwnerItemId)),
                new JProperty("readScope", workspace.ReadScope),
                new JProperty("readScopeDefersTo", workspace.ReadScopeDefersTo),
                new JProperty("lockPatterns", workspace.ExclusiveFileLockPatterns),
                new JProperty("flows", flows),
                new JProperty("components", components));
        }

        /// <summary>The change set check-ins go to: the chosen current one while it is active, else the last active one, else null.</summary>
        public static string CurrentChangeSet(ScmData scm, ScmConfiguration configuration)
        {
            if (configuration.CurrentChangeSetId != null && configuration.History.Contains(configuration.CurrentChangeSetId)
                && scm.RequireChangeSet(configuration.CurrentChangeSetId).Active)
                return configuration.CurrentChangeSetId;
            return configuration.History.LastOrDefault(id => scm.RequireChangeSet(id).Active);
        }

        public static string OwnerName(ScmData scm, string ownerItemId)
        {
            UserRecord user = ownerItemId != null ? scm.Data.FindUserByItemId(ownerItemId) : null;
            if (user != null)
                return user.Name;
            ProcessAreaRecord area = ownerItemId != null ? scm.Data.FindArea(ownerItemId) : null;
            return area != null ? area.Name : null;
        }

        /// <summary>A versionable state; with the configuration, its path there too.</summary>
        public static JObject Item(ScmData scm, ScmConfiguration configuration, ScmVersionableState state, bool withContent)
        {
            ScmVersionableRecord versionable = scm.RequireVersionable(state.ItemId);
            JObject json = new JObject(
                new JProperty("itemId", state.ItemId),
                new JProperty("stateId", state.StateId),
                new JProperty("kind", versionable.Kind),
                new JProperty("componentId", versionable.ComponentId),
                new JProperty("name", state.Name),
                new JProperty("parentId", state.ParentId),
                new JProperty("hash", state.ContentHash),
                new JProperty("modified", Wire.Date(state.Modified)));
            if (configuration != null)
                json.Add("path", state.ParentId == null ? string.Empty : scm.PathOfState(configuration, state));
            if (withContent && state.Content != null)
                json.Add("content", Convert.ToBase64String(state.Content));
            return json;
        }

        /// <summary>A change set; with the configuration, the path of each changed versionable there.</summary>
        public static JObject ChangeSet(ScmData scm, ScmChangeSetRecord changeSet, ScmConfiguration configuration)
        {
            UserRecord author = scm.Data.FindUserByItemId(changeSet.AuthorItemId);
            ScmComponentRecord component = scm.FindComponent(changeSet.ComponentId);
            JArray changes = new JArray();
            foreach (ScmChange change in changeSet.Changes)
            {
                ScmVersionableState before = change.BeforeStateId != null ? scm.StateOf(change.ItemId, change.BeforeStateId) : null;
                ScmVersionableState after = change.AfterStateId != null ? scm.StateOf(change.ItemId, change.AfterStateId) : null;
                ScmVersionableState named = after ?? before;
                JObject json = new JObject(
                    new JProperty("itemId", change.ItemId),
                    new JProperty("kind", change.Kind),
                    new JProperty("before", change.BeforeStateId),
                    new JProperty("after", change.AfterStateId),
                    new JProperty("name", named != null ? named.Name : null),
                    new JProperty("beforeName", before != null ? before.Name : null),
                    new JProperty("beforeParent", before != null ? before.ParentId : null),
                    new JProperty("afterParent", after != null ? after.ParentId : null),
                    new JProperty("mergeStates", new JArray(change.MergeStateIds.Cast<object>().ToArray())));
                if (configuration != null && named != null)
                    json.Add("path", scm.PathOfState(configuration, named));
                changes.Add(json);
            }
            return new JObject(
                new JProperty("itemId", changeSet.ItemId),
                new JProperty("componentId", changeSet.ComponentId),
                new JProperty("componentName", component != null ? component.Name : null),
                new JProperty("authorItemId", changeSet.AuthorItemId),
                new JProperty("authorName", author != null ? author.Name : null),
                new JProperty("comment", changeSet.Comment),
                new JProperty("created", Wire.Date(changeSet.Created)),
                new JProperty("modified", Wire.Date(changeSet.Modified)),
                new JProperty("active", changeSet.Active),
                new JProperty("changes", changes),
                new JProperty("workItems", new JArray(changeSet.WorkItemIds.Select(id =>
                {
                    WorkItemSnapshot workItem = scm.WorkItems.Get(id);
                    return new JObject(
                        new JProperty("itemId", id),
                        new JProperty("label", workItem != null ? workItem.Id + ": " + workItem.Summary : id));
                }).Cast<object>().ToArray())));
        }

        public static JObject Conflict(ScmData scm, ScmConfiguration configuration, ScmConflict conflict)
        {
            string mine;
            configuration.States.TryGetValue(conflict.ItemId, out mine);
            ScmVersionableState named = scm.StateOf(conflict.ItemId, mine ?? conflict.ProposedStateId ?? conflict.AncestorStateId);
            return new JObject(
                new JProperty("componentId", configuration.ComponentId),
                new JProperty("itemId", conflict.ItemId),
                new JProperty("kind", conflict.Kind),
                new JProperty("changeSetId", conflict.ChangeSetId),
                new JProperty("ancestor", conflict.AncestorStateId),
                new JProperty("proposed", conflict.ProposedStateId),
                new JProperty("selected", mine),
                new JProperty("name", named.Name),
                new JProperty("parentId", named.ParentId),
                new JProperty("path", scm.PathOfState(configuration, named)));
        }

        public static JObject Baseline(ScmData scm, ScmBaselineRecord baseline)
        {
            UserRecord creator = scm.Data.FindUserByItemId(baseline.CreatorItemId);
            return new JObject(
                new JProperty("itemId", baseline.ItemId),
                new JProperty("id", baseline.Number),
                new JProperty("name", baseline.Name),
                new JProperty("comment", baseline.Comment),
                new JProperty("componentId", baseline.ComponentId),
                new JProperty("componentName", scm.RequireComponent(baseline.ComponentId).Name),
                new JProperty("creatorName", creator != null ? creator.Name : null),
                new JProperty("created", Wire.Date(baseline.Created)),
                new JProperty("history", new JArray(baseline.Configuration.History.Cast<object>().ToArray())));
        }

        public static JObject Snapshot(ScmData scm, ScmSnapshotRecord snapshot)
        {
            return new JObject(
                new JProperty("itemId", snapshot.ItemId),
                new JProperty("name", snapshot.Name),
                new JProperty("comment", snapshot.Comment),
                new JProperty("workspaceId", snapshot.WorkspaceId),
                new JProperty("created", Wire.Date(snapshot.Created)),
                new JProperty("baselines", new JArray(snapshot.BaselineIds
                    .Select(id => Baseline(scm, scm.Baselines.First(b => b.ItemId == id))).Cast<object>().ToArray())));
        }
    }
}
