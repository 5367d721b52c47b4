// Stand-in for the local source-control daemon: deliver, accept, replace, and resolving conflicts.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterFlow(DaemonHost host, DaemonState state)
        {
            // DeliverResultDTO postDeliver(ParmsDeliver { deliverWorkspaces[], deliverComponents[],
            // deliverChangeSetsOrBaselines[], pendingChangesDilemmaHandler }): adds the outgoing
            // change sets of the source to the target. Unchecked-in changes of a delivered component
            // cancel it (and are named), unless the instructions say to go on.
            host.Post(Service, "deliver", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("deliverWorkspaces", "deliverComponents", "deliverComponents.componentItemIds",
                    "deliverChangeSetsOrBaselines", "deliverChangeSetsOrBaselines.changeSetItemIds", "deliverChangeSetsOrBaselines.baselineItemIds");
                List<Delivery> deliveries = new List<Delivery>();
                foreach (JObject request in FormTree.Objects(parms["deliverWorkspaces"]))
                    deliveries.Add(new Delivery(state, request, null, null));
                foreach (JObject request in FormTree.Objects(parms["deliverComponents"]))
                    deliveries.Add(new Delivery(state, request, FormTree.Strings(request["componentItemIds"]), null));
                // Only changeSetItemIds of these requests are used, and baselineItemIds is read
                // but ignored, so a request that names only baselines delivers nothing in this
                // stub, while the daemon's deliver service delivers the baselines it is given.
                foreach (JObject request in FormTree.Objects(parms["deliverChangeSetsOrBaselines"]))
                    deliveries.Add(new Delivery(state, request, null, FormTree.Strings(request["changeSetItemIds"])));

                JArray uncheckedIn = UncheckedIn(state, deliveries.Where(d => d.ChangeSets.Count > 0).Select(d => new KeyValuePair<string, ICollection<string>>(d.SourceId, d.ComponentIds)), parms);
                if (uncheckedIn != null)
                    return Reply.Object(Dtos.ChangeSetNamespace + ".DeliverResultDTO", new JObject(
                        new JProperty("cancelled", true), new JProperty("configurationsWithUncheckedInChanges", uncheckedIn)));
                foreach (Delivery delivery in deliveries)
                    delivery.Deliver();
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".DeliverResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("componentsToFlow", false),
                    new JProperty("flowToNonDefaultTarget", false)));
            }));

            // WorkspaceUpdateResultDTO postWorkspaceUpdate(ParmsWorkspaceUpdate { workspaceAccept[],
            // workspaceAcceptDetailed[], acceptChangeSets[], workspaceReplaceWithWorkspace[],
            // workspaceReplaceWithBaseline[], evaluateRequestOnly, dilemma handlers }): accepts change
            // sets into workspaces or replaces components, then updates the sandboxes they are loaded
            // in. It cancels, and says why, when a sandbox is out of sync, when a changed component
            // has unchecked-in changes, or when an accept would conflict with active change sets,
            // unless the instructions say to go on.
            host.Post(Service, "workspaceUpdate", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("workspaceAccept", "workspaceAcceptDetailed", "workspaceAcceptDetailed.changeSetItemIds",
                    "workspaceAcceptDetailed.componentItemIds", "workspaceAcceptDetailed.baselineItemIds", "acceptChangeSets", "acceptChangeSets.changeSets",
                    "workspaceReplaceWithWorkspace", "workspaceReplaceWithWorkspace.componentItemIds", "workspaceReplaceWithBaseline");
                return Reply.Object(Dtos.ChangeSetNamespace + ".WorkspaceUpdateResultDTO", WorkspaceUpdate(state, parms));
            }));

            // ResolveWithProposedResultDTO postResolveWithProposed(ParmsResolveWithProposed { workspace,
            // conflictsToResolve[] { componentItemId, versionableItemId }, outOfSyncInstructions }):
            // takes the incoming states; the sandboxes get them.
            host.Post(Service, "resolveWithProposed", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("conflictsToResolve");
                return Reply.Object("com.ibm.team.filesystem.rest.client.conflict.ResolveWithProposedResultDTO", Resolve(state, parms, "proposed"));
            }));

            // ResolveAsMergedResultDTO postResolveAsMerged(ParmsResolveAsMerged { workspace,
            // conflictsToResolve[], outOfSyncInstructions }): the workspace's state (with the
            // sandbox's local change, checked in first) becomes the merge of both.
            host.Post(Service, "resolveAsMerged", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("conflictsToResolve");
                return Reply.Object("com.ibm.team.filesystem.rest.client.conflict.ResolveAsMergedResultDTO", Resolve(state, parms, "merged"));
            }));
        }

        /// <summary>One delivery: source, target and the change sets to deliver, in the source's order.</summary>
        private sealed class Delivery
        {
            public readonly RepositoryConnection Repository;
            public readonly string SourceId;
            public readonly string TargetId;
            public readonly List<string> ComponentIds = new List<string>();
            public readonly List<string> ChangeSets = new List<string>();

            public Delivery(DaemonState state, JObject request, List<string> components, List<string> changeSets)
            {
                Repository = state.Repository((string)request.SelectToken("sourceWorkspace.repositoryUrl"));
                SourceId = RequireToken(request, "sourceWorkspace.workspaceItemId");
                TargetId = RequireToken(request, "targetWorkspace.workspaceItemId");
                JObject source = (JObject)Repository.Operation("workspace", new JObject(new JProperty("workspaceId", SourceId)));
                JObject target = (JObject)Repository.Operation("workspace", new JObject(new JProperty("workspaceId", TargetId)));
                foreach (JObject component in Dtos.Objects(source["components"]))
                {
                    string componentId = (string)component["componentId"];
                    if (components != null && !components.Contains(componentId))
                        continue;
                    JObject other = Dtos.Objects(target["components"]).FirstOrDefault(c => (string)c["componentId"] == componentId);
                    List<string> targetHistory = other != null ? other["history"].Select(t => (string)t).ToList() : new List<string>();
                    List<string> outgoing = component["history"].Select(t => (string)t).Where(id => !targetHistory.Contains(id)).ToList();
                    if (changeSets != null)
                        outgoing = outgoing.Where(changeSets.Contains).ToList();
                    if (outgoing.Count == 0)
                        continue;
                    ComponentIds.Add(componentId);
                    ChangeSets.AddRange(outgoing);
                }
                if (changeSets != null && changeSets.Except(ChangeSets).Any())
                    throw DaemonFault.BadParameter("Only outgoing change sets of the workspace can be delivered.");
            }

            /// <summary>Adds the change sets to the target; a delivery without change sets does nothing.</summary>
            public void Deliver()
            {
                if (ChangeSets.Count == 0)
                    return;
                Repository.Operation("deliver", new JObject(
                    new JProperty("sourceId", SourceId),
                    new JProperty("targetId", TargetId),
                    new JProperty("changeSetIds", new JArray(ChangeSets.Cast<object>().ToArray()))));
            }
        }

        /// <summary>The shares of a workspace (its given components) that have unchecked-in changes, with their counts.</summary>
        private static Dictionary<ShareRecord, int> SharesWithUncheckedInChanges(DaemonState state, string workspaceId, ICollection<string> componentIds)
        {
            Dictionary<ShareRecord, int> result = new Dictionary<ShareRecord, int>();
            foreach (Sandbox sandbox in state.KnownSandboxes())
            {
                foreach (IGrouping<ShareRecord, LocalChange> changes in sandbox.LocalChanges(workspaceId).GroupBy(c => c.Share))
                {
                    if (componentIds == null || componentIds.Contains(changes.Key.ComponentId))
                        result[changes.Key] = changes.Count();
                }
            }
            return result;
        }

        /// <summary>One accept or replace of a workspace update, with what it changes.</summary>
        private sealed class Update
        {
            public RepositoryConnection Repository;
            public string RepositoryUrl;
            public string WorkspaceId;
            public List<string> ChangeSets = new List<string>();
            public List<string> ComponentIds = new List<string>();
            public List<KeyValuePair<string, JObject>> Replacements = new List<KeyValuePair<string, JObject>>();

            /// <summary>Change sets with a gap, to be queued for porting instead of accepted.</summary>
            public List<string> Ports = new List<string>();
        }

        private static JObject WorkspaceUpdate(DaemonState state, JObject parms)
        {
            List<Update> updates = new List<Update>();
            foreach (JObject request in FormTree.Objects(parms["workspaceAccept"]))
                updates.Add(Accept(state, request, null, null, null));
            foreach (JObject request in FormTree.Objects(parms["workspaceAcceptDetailed"]))
            {
                List<string> changeSets = FormTree.Strings(request["changeSetItemIds"]);
                List<string> components = FormTree.Strings(request["componentItemIds"]);
                List<string> baselines = FormTree.Strings(request["baselineItemIds"]);
                updates.Add(Accept(state, request, changeSets.Count > 0 ? changeSets : null, components.Count > 0 ? components : null, baselines.Count > 0 ? baselines : null));
            }
            foreach (JObject request in FormTree.Objects(parms["acceptChangeSets"]))
            {
                List<string> ids = FormTree.Objects(request["changeSets"]).Select(c => (string)c["changeSetItemId"]).ToList();
                updates.Add(Accept(state, request, ids, null, null));
            }
            foreach (JObject request in FormTree.Objects(parms["workspaceReplaceWithWorkspace"]))
            {
                Update update = NewUpdate(state, request);
                string sourceId = RequireToken(request, "sourceWorkspace.workspaceItemId");
                List<string> components = FormTree.Strings(request["componentItemIds"]);
                if (components.Count == 0)
                {
                    JObject source = (JObject)update.Repository.Operation("workspace", new JObject(new JProperty("workspaceId", sourceId)));
                    components = source["components"].Select(c => (string)c["componentId"]).ToList();
                }
                foreach (string componentId in components)
                {
                    update.ComponentIds.Add(componentId);
                    update.Replacements.Add(new KeyValuePair<string, JObject>(componentId, new JObject(new JProperty("sourceId", sourceId))));
                }
                updates.Add(update);
            }
            foreach (JObject request in FormTree.Objects(parms["workspaceReplaceWithBaseline"]))
            {
                Update update = NewUpdate(state, request);
                string baselineId = RequireToken(request, "baseline.baselineItemId");
                string componentId = (string)request["componentItemId"] ?? BaselineComponent(update, baselineId);
                update.ComponentIds.Add(componentId);
                update.Replacements.Add(new KeyValuePair<string, JObject>(componentId, new JObject(new JProperty("baselineId", baselineId))));
                updates.Add(update);
            }

            JObject cancelled = new JObject(new JProperty("cancelled", true));
            List<KeyValuePair<string, ICollection<string>>> configurations = updates.Select(u => new KeyValuePair<string, ICollection<string>>(u.WorkspaceId, u.ComponentIds)).ToList();
            // A sandbox out of sync with a workspace to update stops the update.
            JArray outOfSync = OutOfSync(state, configurations, parms);
            if (outOfSync != null)
            {
                cancelled.Add("outOfSyncShares", outOfSync);
                return cancelled;
            }
            // Unchecked-in changes in a component the update changes.
            JArray uncheckedIn = UncheckedIn(state, configurations, parms);
            if (uncheckedIn != null)
            {
                cancelled.Add("configurationsWithUncheckedInChanges", uncheckedIn);
                return cancelled;
            }
            // Change sets with a gap (the workspace lacks change sets they build on): the caller
            // accepts the change sets that fill it too ("no"), queues them to be ported
            // ("continue"), or is told of them.
            string gapDirection = (string)parms.SelectToken("workspaceUpdateDilemmaHandler.gapDirection");
            JArray gap = new JArray();
            foreach (Update update in updates.Where(u => u.ChangeSets.Count > 0))
            {
                JObject evaluation = (JObject)update.Repository.Operation("accept", new JObject(
                    new JProperty("workspaceId", update.WorkspaceId),
                    new JProperty("changeSetIds", new JArray(update.ChangeSets.Cast<object>().ToArray())),
                    new JProperty("dryRun", true)));
                List<string> gaps = FormTree.Strings(evaluation["gaps"]);
                if (gaps.Count == 0)
                    continue;
                if (gapDirection == "no")
                    update.ChangeSets.InsertRange(0, FormTree.Strings(evaluation["gapFillers"]).Where(f => !update.ChangeSets.Contains(f)));
                else if (gapDirection == "continue")
                {
                    update.ChangeSets.RemoveAll(gaps.Contains);
                    update.Ports.AddRange(gaps);
                }
                else
                    gap.Add(new JObject(
                        new JProperty("changeSetItemIds", new JArray(gaps.Cast<object>().ToArray())),
                        new JProperty("handlingSuspended", false),
                        new JProperty("repositoryId", update.Repository.RepositoryId),
                        new JProperty("repositoryURL", update.RepositoryUrl),
                        new JProperty("workspaceItemId", update.WorkspaceId)));
            }
            if (gap.Count > 0)
            {
                cancelled.Add("gap", gap);
                return cancelled;
            }
            // Accepts that would conflict with the workspace's active change sets.
            JArray overlap = new JArray();
            foreach (Update update in updates.Where(u => u.ChangeSets.Count > 0))
            {
                JObject evaluation = (JObject)update.Repository.Operation("accept", new JObject(
                    new JProperty("workspaceId", update.WorkspaceId),
                    new JProperty("changeSetIds", new JArray(update.ChangeSets.Cast<object>().ToArray())),
                    new JProperty("dryRun", true)));
                JArray overlaps = (JArray)evaluation["overlaps"];
                if (overlaps.Count > 0)
                {
                    overlap.Add(new JObject(
                        new JProperty("changeSetItemIds", overlaps),
                        new JProperty("repositoryId", update.Repository.RepositoryId),
                        new JProperty("repositoryURL", update.RepositoryUrl),
                        new JProperty("workspaceItemId", update.WorkspaceId)));
                }
            }
            if (overlap.Count > 0 && (string)parms.SelectToken("workspaceUpdateDilemmaHandler.activeChangeSetsOverlapDirection") != "continue")
            {
                cancelled.Add("activeChangeSetsOverlap", overlap);
                return cancelled;
            }
            if (FormTree.Bool(parms["evaluateRequestOnly"], false))
                return new JObject(new JProperty("cancelled", false));

            bool alreadyInHistory = updates.All(u => u.ChangeSets.Count == 0 && u.Replacements.Count == 0 && u.Ports.Count == 0);
            foreach (Update update in updates)
            {
                if (update.ChangeSets.Count > 0)
                {
                    update.Repository.Operation("accept", new JObject(
                        new JProperty("workspaceId", update.WorkspaceId),
                        new JProperty("changeSetIds", new JArray(update.ChangeSets.Cast<object>().ToArray()))));
                }
                if (update.Ports.Count > 0)
                {
                    JObject found = (JObject)update.Repository.Operation("changeSets", new JObject(new JProperty("ids", new JArray(update.Ports.Cast<object>().ToArray()))));
                    foreach (IGrouping<string, JObject> byComponent in Dtos.Objects(found["changeSets"]).GroupBy(c => (string)c["componentId"]))
                        update.Repository.Operation("queuePorts", new JObject(
                            new JProperty("workspaceId", update.WorkspaceId),
                            new JProperty("componentId", byComponent.Key),
                            new JProperty("changeSetIds", new JArray(byComponent.Select(c => c["itemId"]).ToArray()))));
                }
                foreach (KeyValuePair<string, JObject> replacement in update.Replacements)
                {
                    JObject request = (JObject)replacement.Value.DeepClone();
                    request.Add("workspaceId", update.WorkspaceId);
                    request.Add("componentId", replacement.Key);
                    update.Repository.Operation("replace", request);
                }
                SandboxUpdater.Update(state, update.Repository, update.WorkspaceId, update.ComponentIds);
            }
            state.Channel.Refresh();
            return new JObject(
                new JProperty("cancelled", false),
                new JProperty("changeSetsAlreadyInHistory", alreadyInHistory),
                new JProperty("numberConflictsResolved", 0));
        }

        private static Update NewUpdate(DaemonState state, JObject request)
        {
            string url = (string)request.SelectToken("workspace.repositoryUrl");
            return new Update
            {
                Repository = state.Repository(url),
                RepositoryUrl = url,
                WorkspaceId = RequireToken(request, "workspace.workspaceItemId"),
            };
        }

        private static string BaselineComponent(Update update, string baselineId)
        {
            JObject answer = (JObject)update.Repository.Operation("baselines", new JObject(new JProperty("ids", new JArray(baselineId))));
            JObject baseline = Dtos.Objects(answer["baselines"]).FirstOrDefault();
            if (baseline == null)
                throw DaemonFault.ItemNotFound("Baseline", baselineId);
            return (string)baseline["componentId"];
        }

        /// <summary>
        /// The change sets an accept takes: those named, or every incoming one of the components
        /// named (of all components when none are named), or those of the baselines; in the
        /// order the source holds them.
        /// </summary>
        private static Update Accept(DaemonState state, JObject request, List<string> changeSets, List<string> components, List<string> baselines)
        {
            Update update = NewUpdate(state, request);
            JObject workspace = (JObject)update.Repository.Operation("workspace", new JObject(new JProperty("workspaceId", update.WorkspaceId)));
            string sourceId = (string)request.SelectToken("sourceWorkspace.workspaceItemId");
            if (sourceId == null)
            {
                JObject flow = Dtos.Objects(workspace["flows"]).FirstOrDefault(f => (bool)f["currentIncoming"]) ?? Dtos.Objects(workspace["flows"]).FirstOrDefault();
                sourceId = flow != null ? (string)flow["targetId"] : null;
            }
            if (changeSets != null && sourceId == null)
            {
                JObject found = (JObject)update.Repository.Operation("changeSets", new JObject(new JProperty("ids", new JArray(changeSets.Cast<object>().ToArray()))));
                update.ChangeSets.AddRange(changeSets);
                update.ComponentIds.AddRange(Dtos.Objects(found["changeSets"]).Select(c => (string)c["componentId"]));
                return update;
            }
            if (sourceId == null)
                throw DaemonFault.BadParameter("The workspace has no flow target to accept from.");
            JObject source = (JObject)update.Repository.Operation("workspace", new JObject(new JProperty("workspaceId", sourceId)));
            HashSet<string> inBaselines = null;
            if (baselines != null)
            {
                inBaselines = new HashSet<string>(StringComparer.Ordinal);
                foreach (JObject component in Dtos.Objects(source["components"]))
                {
                    JObject baseline = component["baseline"] as JObject;
                    if (baseline != null && baselines.Contains((string)baseline["itemId"]))
                        inBaselines.UnionWith(baseline["history"].Select(t => (string)t));
                }
            }
            foreach (JObject component in Dtos.Objects(source["components"]))
            {
                string componentId = (string)component["componentId"];
                JObject mine = Dtos.Objects(workspace["components"]).FirstOrDefault(c => (string)c["componentId"] == componentId);
                if (mine == null || (components != null && !components.Contains(componentId)))
                    continue;
                List<string> have = mine["history"].Select(t => (string)t).ToList();
                List<string> incoming = component["history"].Select(t => (string)t).Where(id => !have.Contains(id)).ToList();
                if (changeSets != null)
                    incoming = incoming.Where(changeSets.Contains).ToList();
                if (inBaselines != null)
                    incoming = incoming.Where(inBaselines.Contains).ToList();
                if (incoming.Count == 0)
                    continue;
                update.ChangeSets.AddRange(incoming);
                update.ComponentIds.Add(componentId);
            }
            return update;
        }

        /// <summary>
        /// Resolves the conflicts of a request the given way, then updates the sandboxes. A sandbox
        /// out of sync with a component of those conflicts cancels it (and is named), unless the
        /// out-of-sync instruction says to go on.
        /// </summary>
        private static JObject Resolve(DaemonState state, JObject parms, string mode)
        {
            string url = (string)parms.SelectToken("workspace.repositoryUrl");
            string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
            RepositoryConnection repository = state.Repository(url);
            List<JObject> conflicts = FormTree.Objects(parms["conflictsToResolve"]);
            JArray outOfSync = OutOfSync(state, new[] { new KeyValuePair<string, ICollection<string>>(workspaceId, conflicts.Select(c => (string)c["componentItemId"]).ToList()) }, parms);
            if (outOfSync != null)
                return new JObject(new JProperty("cancelled", true), new JProperty("outOfSyncShares", outOfSync));
            List<string> components = new List<string>();
            foreach (JObject conflict in conflicts)
            {
                string componentId = (string)conflict["componentItemId"];
                string itemId = (string)conflict["versionableItemId"];
                string changeSetId = null;
                if (mode == "merged")
                {
                    // The merge the user made in the sandbox goes in first.
                    foreach (Sandbox sandbox in state.KnownSandboxes())
                    {
                        List<LocalChange> changes = sandbox.LocalChanges(workspaceId, componentId).Where(c => c.Item != null && c.Item.ItemId == itemId).ToList();
                        if (changes.Count > 0)
                            changeSetId = CheckIn(state, sandbox, changes[0].Share, changes, null, "Merges", parms);
                    }
                }
                JObject request = new JObject(
                    new JProperty("workspaceId", workspaceId),
                    new JProperty("componentId", componentId),
                    new JProperty("itemId", itemId),
                    new JProperty("mode", mode));
                if (changeSetId != null)
                    request.Add("changeSetId", changeSetId);
                repository.Operation("resolve", request);
                components.Add(componentId);
            }
            SandboxUpdater.Update(state, repository, workspaceId, components);
            state.Channel.Refresh();
            return new JObject(new JProperty("cancelled", false));
        }
    }
}
