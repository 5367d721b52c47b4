// Stand-in for the team repository server, for tests and the example: the operations that take change
// sets (or some of their changes) out of a workspace and bring them back.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    internal static partial class ScmOperations
    {
        private static void RegisterChangeSets(ServiceRegistry registry, ScmData scm)
        {
            Add(registry, scm, "suspend", Suspend);
            Add(registry, scm, "resume", Resume);
            Add(registry, scm, "removeSuspended", (s, r, u) =>
            {
                ScmWorkspaceRecord workspace = s.RequireWorkspace(Require(r, "workspaceId"));
                foreach (string id in Strings(r["changeSetIds"]))
                {
                    if (!workspace.Suspended.Remove(id))
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + id + " is not suspended in " + workspace.Name + ".");
                }
                ScmData.Touch(workspace);
                return new JObject();
            });
            Add(registry, scm, "undoChanges", UndoChanges);
            Add(registry, scm, "moveItems", MoveItems);
            // {snapshotId}: one snapshot with its baselines (what a compare with it reads).
            Add(registry, scm, "snapshot", (s, r, u) =>
            {
                string id = Require(r, "snapshotId");
                ScmSnapshotRecord snapshot = s.Snapshots.FirstOrDefault(b => b.ItemId == id);
                if (snapshot == null)
                    throw ServiceFault.ItemNotFound("BaselineSet", id);
                return ScmJson.Snapshot(s, snapshot);
            });
        }

        /// <summary>
        /// {workspaceId, sourceComponentId, targetComponentId, itemIds[], parentIds[], comment,
        /// targetComment}: moves versionables in the repository, under the given folders (one for
        /// all, or one each), in completed change sets of the user. Within a component it is one
        /// change set of moves; to another component, one that deletes them from the source and
        /// one that adds them (with what is below them) to the target. Fails, changing nothing,
        /// when a folder already has an item of that name. Answers the change sets.
        /// </summary>
        private static JObject MoveItems(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            ScmConfiguration source = scm.RequireConfiguration(workspace, Require(request, "sourceComponentId"));
            ScmConfiguration target = scm.RequireConfiguration(workspace, (string)request["targetComponentId"] ?? source.ComponentId);
            List<string> itemIds = Strings(request["itemIds"]);
            List<string> parentIds = Strings(request["parentIds"]);
            List<KeyValuePair<ScmVersionableState, string>> moves = new List<KeyValuePair<ScmVersionableState, string>>();
            for (int i = 0; i < itemIds.Count; i++)
            {
                string stateId;
                if (!source.States.TryGetValue(itemIds[i], out stateId))
                    throw ServiceFault.ItemNotFound("Versionable", itemIds[i]);
                string parentId = parentIds.Count == 0 ? null : parentIds[Math.Min(i, parentIds.Count - 1)];
                if (parentId == null || !target.States.ContainsKey(parentId))
                    throw ServiceFault.BadParameter("The folder to move into is not in the target component.");
                ScmVersionableState state = scm.StateOf(itemIds[i], stateId);
                if (scm.ChildId(target, parentId, state.Name) != null)
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "There is already an item named " + state.Name + " in that folder.");
                moves.Add(new KeyValuePair<ScmVersionableState, string>(state, parentId));
            }
            ScmChangeSetRecord changeSet = scm.NewChangeSet(source.ComponentId, user.ItemId, (string)request["comment"]);
            source.History.Add(changeSet.ItemId);
            List<ScmChangeSetRecord> made = new List<ScmChangeSetRecord> { changeSet };
            if (target == source)
            {
                foreach (KeyValuePair<ScmVersionableState, string> move in moves)
                    scm.ChangeState(source, changeSet, move.Key.ItemId, move.Key.Name, move.Value, move.Key.Content);
            }
            else
            {
                ScmChangeSetRecord added = scm.NewChangeSet(target.ComponentId, user.ItemId, (string)request["targetComment"]);
                target.History.Add(added.ItemId);
                made.Add(added);
                foreach (KeyValuePair<ScmVersionableState, string> move in moves)
                {
                    // The item and everything below it, parents first.
                    List<ScmVersionableState> subtree = new List<ScmVersionableState> { move.Key };
                    for (int i = 0; i < subtree.Count; i++)
                        subtree.AddRange(source.States.Select(e => scm.StateOf(e.Key, e.Value)).Where(st => st.ParentId == subtree[i].ItemId));
                    scm.RemoveState(source, changeSet, move.Key.ItemId);
                    foreach (ScmVersionableState state in subtree)
                    {
                        scm.RequireVersionable(state.ItemId).ComponentId = target.ComponentId;
                        scm.ChangeState(target, added, state.ItemId, state.Name, state == move.Key ? move.Value : state.ParentId, state.Content);
                    }
                }
            }
            foreach (ScmChangeSetRecord record in made)
                record.Active = false;
            ScmData.Touch(workspace);
            return new JObject(new JProperty("changeSets", new JArray(made.Select(c => ScmJson.ChangeSet(scm, c, null)).Cast<object>().ToArray())));
        }

        /// <summary>
        /// {workspaceId, changeSetIds[], discard?}: takes the change sets out of the workspace: each
        /// versionable they change goes back to the state it had before them. Suspended change sets
        /// are kept with the workspace to be resumed; discarded ones are not. Fails, changing
        /// nothing, when a change set is not in the workspace or a later one changed the same
        /// versionable. Answers the state changes.
        /// </summary>
        private static JObject Suspend(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            bool discard = (bool?)request["discard"] ?? false;
            List<ScmChangeSetRecord> changeSets = Strings(request["changeSetIds"]).Distinct().Select(scm.RequireChangeSet).ToList();
            List<KeyValuePair<ScmConfiguration, Dictionary<string, string>>> results = new List<KeyValuePair<ScmConfiguration, Dictionary<string, string>>>();
            foreach (IGrouping<string, ScmChangeSetRecord> byComponent in changeSets.GroupBy(c => c.ComponentId))
            {
                ScmConfiguration configuration = scm.RequireConfiguration(workspace, byComponent.Key);
                Dictionary<string, string> states = new Dictionary<string, string>(configuration.States, StringComparer.Ordinal);
                // The latest first: each change must still be the last one of its versionable.
                foreach (ScmChangeSetRecord changeSet in byComponent.OrderByDescending(c => configuration.History.IndexOf(c.ItemId)))
                {
                    if (!configuration.History.Contains(changeSet.ItemId))
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + changeSet.ItemId + " is not in " + workspace.Name + ".");
                    foreach (ScmChange change in Enumerable.Reverse(changeSet.Changes))
                    {
                        string current;
                        states.TryGetValue(change.ItemId, out current);
                        if (current != change.AfterStateId)
                            throw new ServiceFault(409, ServiceFault.TeamRepositoryClass,
                                "A later change set of " + workspace.Name + " changed the same item; take it out too.",
                                new JObject(new JProperty("versionableItemId", change.ItemId)));
                        if (change.BeforeStateId == null)
                            states.Remove(change.ItemId);
                        else
                            states[change.ItemId] = change.BeforeStateId;
                    }
                }
                results.Add(new KeyValuePair<ScmConfiguration, Dictionary<string, string>>(configuration, states));
            }
            JArray changes = new JArray();
            foreach (KeyValuePair<ScmConfiguration, Dictionary<string, string>> result in results)
            {
                ScmConfiguration configuration = result.Key;
                foreach (string itemId in configuration.States.Keys.Union(result.Value.Keys).ToList())
                {
                    string was, now;
                    configuration.States.TryGetValue(itemId, out was);
                    result.Value.TryGetValue(itemId, out now);
                    if (was != now)
                        changes.Add(StateChange(configuration.ComponentId, itemId, was, now));
                    ScmData.SetState(configuration, itemId, now);
                }
            }
            foreach (ScmChangeSetRecord changeSet in changeSets)
            {
                ScmConfiguration configuration = scm.RequireConfiguration(workspace, changeSet.ComponentId);
                configuration.History.Remove(changeSet.ItemId);
                if (configuration.CurrentChangeSetId == changeSet.ItemId)
                    configuration.CurrentChangeSetId = null;
                if (!discard && !workspace.Suspended.Contains(changeSet.ItemId))
                    workspace.Suspended.Add(changeSet.ItemId);
            }
            ScmData.Touch(workspace);
            return new JObject(new JProperty("changes", changes));
        }

        /// <summary>
        /// {workspaceId, changeSetIds[]}: brings suspended change sets back into the workspace, as
        /// an accept does (a versionable changed since leaves a conflict). Answers the state
        /// changes and the conflicts.
        /// </summary>
        private static JObject Resume(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            List<string> ids = Strings(request["changeSetIds"]).Distinct().ToList();
            foreach (string id in ids)
            {
                if (!workspace.Suspended.Contains(id))
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + id + " is not suspended in " + workspace.Name + ".");
            }
            JArray changes = new JArray();
            JArray conflicts = new JArray();
            foreach (string id in ids)
            {
                ScmChangeSetRecord changeSet = scm.RequireChangeSet(id);
                ScmConfiguration configuration = scm.RequireConfiguration(workspace, changeSet.ComponentId);
                Dictionary<string, string> before = new Dictionary<string, string>(configuration.States, StringComparer.Ordinal);
                foreach (ScmConflict conflict in scm.Apply(configuration, changeSet))
                    conflicts.Add(ScmJson.Conflict(scm, configuration, conflict));
                foreach (ScmChange change in changeSet.Changes)
                {
                    string was, now;
                    before.TryGetValue(change.ItemId, out was);
                    configuration.States.TryGetValue(change.ItemId, out now);
                    if (was != now)
                        changes.Add(StateChange(configuration.ComponentId, change.ItemId, was, now));
                }
                workspace.Suspended.Remove(id);
            }
            ScmData.Touch(workspace);
            return new JObject(new JProperty("changes", changes), new JProperty("conflicts", conflicts));
        }

        /// <summary>
        /// {workspaceId, changeSetId, itemIds[]}: takes the changes of those versionables out of an
        /// active change set of the workspace; they go back to the state before it. Fails when the
        /// change set is complete, has no change of one of them, or a later change set changed it.
        /// Answers the state changes.
        /// </summary>
        private static JObject UndoChanges(ScmData scm, JObject request, UserRecord user)
        {
            ScmWorkspaceRecord workspace = scm.RequireWorkspace(Require(request, "workspaceId"));
            ScmChangeSetRecord changeSet = scm.RequireChangeSet(Require(request, "changeSetId"));
            ScmConfiguration configuration = scm.RequireConfiguration(workspace, changeSet.ComponentId);
            if (!configuration.History.Contains(changeSet.ItemId))
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + changeSet.ItemId + " is not in " + workspace.Name + ".");
            if (!changeSet.Active)
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + changeSet.ItemId + " is complete; its changes can't be undone.");
            List<ScmChange> undone = new List<ScmChange>();
            foreach (string itemId in Strings(request["itemIds"]))
            {
                ScmChange change = changeSet.Changes.FirstOrDefault(c => c.ItemId == itemId);
                if (change == null)
                    throw ServiceFault.BadParameter("The change set " + changeSet.ItemId + " has no change of " + itemId + ".");
                string current;
                configuration.States.TryGetValue(itemId, out current);
                if (current != change.AfterStateId)
                    throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "A later change set of " + workspace.Name + " changed " + itemId + ".");
                undone.Add(change);
            }
            JArray changes = new JArray();
            foreach (ScmChange change in undone)
            {
                ScmData.SetState(configuration, change.ItemId, change.BeforeStateId);
                changeSet.Changes.Remove(change);
                changes.Add(StateChange(configuration.ComponentId, change.ItemId, change.AfterStateId, change.BeforeStateId));
            }
            changeSet.Modified = DateTime.UtcNow;
            changeSet.StateId = RepositoryData.NewId();
            ScmData.Touch(workspace);
            return new JObject(new JProperty("changes", changes));
        }
    }
}
