// Stand-in for the local source-control daemon: suspending, resuming and discarding change sets,
// undoing checked-in changes, and moves in the repository.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterChangeSets(DaemonHost host, DaemonState state)
        {
            RegisterMovesInRepository(host, state);

            // SuspendResultDTO postSuspendChangeSets(ParmsSuspendChangeSets { workspace,
            // changeSetItemIds[], pendingChangesDilemmaHandler }): the change sets leave the
            // workspace and are kept as its suspended ones; the sandboxes lose their changes.
            host.Post(Service, "suspendChangeSets", call => Locked(state, () =>
                Reply.Object(Dtos.ChangeSetNamespace + ".SuspendResultDTO", ChangeSetOperation(state, call.Parameters("changeSetItemIds"), "suspend"))));

            // ResumeResultDTO postResumeChangeSets(ParmsResumeChangeSets { workspace,
            // changeSetItemIds[], pendingChangesDilemmaHandler }): suspended change sets come back;
            // what changed since is left as conflicts.
            host.Post(Service, "resumeChangeSets", call => Locked(state, () =>
                Reply.Object(Dtos.ChangeSetNamespace + ".ResumeResultDTO", ChangeSetOperation(state, call.Parameters("changeSetItemIds"), "resume"))));

            // DiscardResultDTO postDiscardChangeSets(ParmsDiscardChangeSets { workspace,
            // changeSetItemIds[], pendingChangesDilemmaHandler }): the change sets leave the
            // workspace for good.
            host.Post(Service, "discardChangeSets", call => Locked(state, () =>
                Reply.Object(Dtos.ChangeSetNamespace + ".DiscardResultDTO", ChangeSetOperation(state, call.Parameters("changeSetItemIds"), "discard"))));

            // void postRemoveSuspendedChangeSets(ParmsRemoveSuspendedChangeSets { workspace,
            // changeSetItemIds[] }): drops suspended change sets.
            host.Post(Service, "removeSuspendedChangeSets", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSetItemIds");
                state.Repository((string)parms.SelectToken("workspace.repositoryUrl")).Operation("removeSuspended", new JObject(
                    new JProperty("workspaceId", RequireToken(parms, "workspace.workspaceItemId")),
                    new JProperty("changeSetIds", new JArray(FormTree.Strings(parms["changeSetItemIds"]).Cast<object>().ToArray()))));
                state.Channel.Refresh();
                return Reply.Void();
            }));

            // UndoCheckedInChangesResultDTO postUndoCheckedInChanges(ParmsUndoCheckedInChanges {
            // workspace, changesToUndo[] { changeSetItemId, versionableItemIds[] } }): the changes
            // leave their active change sets; the sandboxes get the states from before them.
            host.Post(Service, "undoCheckedInChanges", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changesToUndo", "changesToUndo.versionableItemIds");
                string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
                RepositoryConnection repository = state.Repository((string)parms.SelectToken("workspace.repositoryUrl"));
                List<string> components = new List<string>();
                foreach (JObject request in FormTree.Objects(parms["changesToUndo"]))
                {
                    JObject answer = (JObject)repository.Operation("undoChanges", new JObject(
                        new JProperty("workspaceId", workspaceId),
                        new JProperty("changeSetId", request["changeSetItemId"]),
                        new JProperty("itemIds", new JArray(FormTree.Strings(request["versionableItemIds"]).Cast<object>().ToArray()))));
                    components.AddRange(Dtos.Objects(answer["changes"]).Select(c => (string)c["componentId"]));
                }
                SandboxUpdater.Update(state, repository, workspaceId, components);
                state.Channel.Refresh();
                return Reply.Object(Dtos.ChangeSetNamespace + ".UndoCheckedInChangesResultDTO", new JObject(new JProperty("cancelled", false)));
            }));
        }

        /// <summary>
        /// MoveFoldersInWorkspaceResultDTO postMoveVersionablesInWorkspace(ParmsMoveVersionablesInWorkspace
        /// { moveWithinComponentRequests[] { workspace, componentItemId, versionablesToMove[],
        /// parentFolderItemIds[], changeSetComment }, moveAcrossComponentRequests[] { workspace,
        /// sourceComponentItemId, targetComponentItemId, versionablesToMove[], parentFolderItemIds[],
        /// sourceChangeSetComment, targetChangeSetComment } }): moves in the repository, checked in
        /// as change sets of their own; the sandboxes follow.
        /// </summary>
        private static void RegisterMovesInRepository(DaemonHost host, DaemonState state)
        {
            host.Post(Service, "moveVersionablesInWorkspace", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("moveWithinComponentRequests", "moveWithinComponentRequests.versionablesToMove", "moveWithinComponentRequests.parentFolderItemIds",
                    "moveAcrossComponentRequests", "moveAcrossComponentRequests.versionablesToMove", "moveAcrossComponentRequests.parentFolderItemIds");
                List<JObject> requests = FormTree.Objects(parms["moveWithinComponentRequests"]).Concat(FormTree.Objects(parms["moveAcrossComponentRequests"])).ToList();
                foreach (JObject request in requests)
                {
                    string workspaceId = RequireToken(request, "workspace.workspaceItemId");
                    RepositoryConnection repository = state.Repository((string)request.SelectToken("workspace.repositoryUrl"));
                    string sourceId = (string)request["componentItemId"] ?? RequireToken(request, "sourceComponentItemId");
                    string targetId = (string)request["targetComponentItemId"] ?? sourceId;
                    repository.Operation("moveItems", new JObject(
                        new JProperty("workspaceId", workspaceId),
                        new JProperty("sourceComponentId", sourceId),
                        new JProperty("targetComponentId", targetId),
                        new JProperty("itemIds", new JArray(FormTree.Objects(request["versionablesToMove"]).Select(v => v["itemId"]).ToArray())),
                        new JProperty("parentIds", new JArray(FormTree.Strings(request["parentFolderItemIds"]).Cast<object>().ToArray())),
                        new JProperty("comment", request["changeSetComment"] ?? request["sourceChangeSetComment"]),
                        new JProperty("targetComment", request["targetChangeSetComment"])));
                    SandboxUpdater.Update(state, repository, workspaceId, new[] { sourceId, targetId });
                }
                state.Channel.Refresh();
                return Reply.Object(Dtos.WorkspaceNamespace + ".MoveFoldersInWorkspaceResultDTO", new JObject(new JProperty("cancelled", false)));
            }));
        }

        /// <summary>
        /// Suspends, resumes or discards the change sets of a request, then brings the sandboxes up
        /// to date. Unchecked-in changes in their components cancel it (and are named) unless the
        /// pending-changes instruction says to go on.
        /// </summary>
        private static JObject ChangeSetOperation(DaemonState state, JObject parms, string operation)
        {
            string url = (string)parms.SelectToken("workspace.repositoryUrl");
            string workspaceId = RequireToken(parms, "workspace.workspaceItemId");
            RepositoryConnection repository = state.Repository(url);
            JArray ids = new JArray(FormTree.Strings(parms["changeSetItemIds"]).Cast<object>().ToArray());
            JObject found = (JObject)repository.Operation("changeSets", new JObject(new JProperty("ids", ids)));
            List<string> components = Dtos.Objects(found["changeSets"]).Select(c => (string)c["componentId"]).Distinct().ToList();

            JArray uncheckedIn = UncheckedIn(state, new[] { new KeyValuePair<string, ICollection<string>>(workspaceId, components) }, parms);
            if (uncheckedIn != null)
                return new JObject(new JProperty("cancelled", true), new JProperty("configurationsWithUncheckedInChanges", uncheckedIn));

            JObject request = new JObject(new JProperty("workspaceId", workspaceId), new JProperty("changeSetIds", ids));
            if (operation == "discard")
                request.Add("discard", true);
            repository.Operation(operation == "resume" ? "resume" : "suspend", request);
            SandboxUpdater.Update(state, repository, workspaceId, components);
            state.Channel.Refresh();
            return new JObject(new JProperty("cancelled", false));
        }
    }
}
