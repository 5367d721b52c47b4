// Stand-in for the local source-control daemon: pending patches (change sets taken as patches, or
// reversed), merged into the sandbox or dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterPatches(DaemonHost host, DaemonState state)
        {
            // AcceptAsPatchDTO postAcceptAsPatch(ParmsAcceptAsPatch { repositoryUrl,
            // changeSetItemIds[], reverse, merge, context { itemId } }): each change set becomes a
            // pending patch (its inverse when reversed) of a sandbox that has its component loaded
            // (from the context workspace, when given); merged at once when asked.
            host.Post(Service, "acceptAsPatch", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSetItemIds");
                string url = (string)parms["repositoryUrl"];
                RepositoryConnection repository = state.Repository(url);
                bool reverse = FormTree.Bool(parms["reverse"], false);
                string contextId = (string)parms.SelectToken("context.itemId");
                JArray ids = new JArray(FormTree.Strings(parms["changeSetItemIds"]).Cast<object>().ToArray());
                JObject found = (JObject)repository.Operation("changeSets", new JObject(new JProperty("ids", ids)));
                List<string> patchIds = new List<string>();
                foreach (JObject changeSet in Dtos.Objects(found["changeSets"]))
                {
                    string componentId = (string)changeSet["componentId"];
                    ShareRecord share = null;
                    Sandbox sandbox = SandboxesOf(state).FirstOrDefault(s => (share = s.Metadata.Shares.FirstOrDefault(sh => sh.ComponentId == componentId
                        && RepositoryConnection.Normalize(sh.RepositoryUrl) == RepositoryConnection.Normalize(url) && (contextId == null || sh.WorkspaceId == contextId))) != null);
                    if (sandbox == null)
                        throw DaemonFault.Conflict("The component of change set " + (string)changeSet["itemId"] + " is not loaded; load it to take the change set as a patch.");
                    PatchRecord patch = new PatchRecord
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        RepositoryUrl = share.RepositoryUrl,
                        WorkspaceId = share.WorkspaceId,
                        ComponentId = componentId,
                        ChangeSetId = (string)changeSet["itemId"],
                        Reverse = reverse,
                    };
                    sandbox.Update(m => m.Patches.Add(patch));
                    patchIds.Add(patch.Id);
                }
                if (FormTree.Bool(parms["merge"], false))
                    MergePatches(state, patchIds);
                state.Channel.Refresh();
                return Reply.Object(Dtos.SyncNamespace + ".AcceptAsPatchDTO", new JObject(new JProperty("pendingPatchIds", new JArray(patchIds.Cast<object>().ToArray()))));
            }));

            // PendingPatchesDTO getPendingPatches(ParmsPendingPatches { repositoryUrl }): the pending
            // patches of the sandboxes, each as a change set whose id is the patch's and whose
            // changes go the way the patch applies them.
            host.Get(Service, "pendingPatches", call => Locked(state, () =>
            {
                string url = call.Get("repositoryUrl");
                SyncView view = new SyncView(state);
                JArray patches = new JArray();
                foreach (Sandbox sandbox in SandboxesOf(state))
                {
                    foreach (PatchRecord patch in sandbox.Metadata.Patches.Where(p => url == null || RepositoryConnection.Normalize(p.RepositoryUrl) == RepositoryConnection.Normalize(url)))
                    {
                        RepositoryConnection repository = state.Repository(patch.RepositoryUrl);
                        JObject changeSet = PatchChangeSet(repository, patch);
                        ActiveWorkspace active = sandbox.Metadata.Workspaces.FirstOrDefault(w => w.WorkspaceId == patch.WorkspaceId)
                            ?? new ActiveWorkspace { RepositoryUrl = patch.RepositoryUrl, WorkspaceId = patch.WorkspaceId };
                        patches.Add(view.ChangeSet(sandbox, repository, active, patch.ComponentId, changeSet));
                    }
                }
                return Reply.Object(Dtos.SyncNamespace + ".PendingPatchesDTO", new JObject(new JProperty("patches", patches)));
            }));

            // MergePatchDTO postMergePatch(ParmsMergePatch { pendingPatchIds[] }): applies the
            // patches to the sandbox files, as local changes; a patch that applied in full is no
            // longer pending.
            host.Post(Service, "mergePatch", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("pendingPatchIds");
                JObject result = MergePatches(state, FormTree.Strings(parms["pendingPatchIds"]));
                state.Channel.Refresh();
                return Reply.Object(Dtos.SyncNamespace + ".MergePatchDTO", result);
            }));

            // void postRemovePatch(ParmsRemovePatch { pendingPatchIds[] }): drops pending patches.
            host.Post(Service, "removePatch", call => Locked(state, () =>
            {
                List<string> ids = FormTree.Strings(call.Parameters("pendingPatchIds")["pendingPatchIds"]);
                foreach (string id in ids)
                {
                    Sandbox sandbox = SandboxOfPatch(state, id);
                    sandbox.Update(m => m.Patches.RemoveAll(p => p.Id == id));
                }
                state.Channel.Refresh();
                return Reply.Void();
            }));
        }

        private static Sandbox SandboxOfPatch(DaemonState state, string patchId)
        {
            Sandbox sandbox = SandboxesOf(state).FirstOrDefault(s => s.Metadata.Patches.Any(p => p.Id == patchId));
            if (sandbox == null)
                throw DaemonFault.ItemNotFound("PendingPatch", patchId);
            return sandbox;
        }

        /// <summary>The change set of a patch as the repository has it, turned the way the patch goes, with the patch's id.</summary>
        private static JObject PatchChangeSet(RepositoryConnection repository, PatchRecord patch)
        {
            JObject found = (JObject)repository.Operation("changeSets", new JObject(
                new JProperty("ids", new JArray(patch.ChangeSetId)),
                new JProperty("workspaceId", patch.WorkspaceId)));
            JObject changeSet = Dtos.Objects(found["changeSets"]).Single();
            changeSet["itemId"] = patch.Id;
            changeSet["active"] = false;
            if (patch.Reverse)
            {
                foreach (JObject change in Dtos.Objects(changeSet["changes"]))
                {
                    JToken before = change["before"], beforeParent = change["beforeParent"];
                    change["before"] = change["after"];
                    change["after"] = before;
                    change["beforeParent"] = change["afterParent"];
                    change["afterParent"] = beforeParent;
                }
            }
            return changeSet;
        }

        /// <summary>
        /// Applies each file change of the patches to the sandbox file of its versionable: a file
        /// that still has the state the change starts from gets the state it ends in (written,
        /// created or deleted), one that has the end state already is left; any other file keeps
        /// its content, and the hunk fails.
        /// </summary>
        private static JObject MergePatches(DaemonState state, List<string> patchIds)
        {
            bool failed = false, matched = false;
            foreach (string id in patchIds)
            {
                Sandbox sandbox = SandboxOfPatch(state, id);
                PatchRecord patch = sandbox.Metadata.Patches.First(p => p.Id == id);
                RepositoryConnection repository = state.Repository(patch.RepositoryUrl);
                JObject changeSet = PatchChangeSet(repository, patch);
                List<ShareRecord> shares = sandbox.Metadata.Shares.Where(s => s.WorkspaceId == patch.WorkspaceId && s.ComponentId == patch.ComponentId).ToList();
                bool patchFailed = false;
                foreach (JObject change in Dtos.Objects(changeSet["changes"]).Where(c => (string)c["kind"] == LoadedItem.File))
                {
                    string itemId = (string)change["itemId"];
                    string path = sandbox.Metadata.Items.Where(i => i.Value.ItemId == itemId).Select(i => i.Key).FirstOrDefault()
                        ?? shares.Select(s => s.SandboxPathOf((string)change["path"])).FirstOrDefault(p => p != null);
                    byte[] from = StateContent(repository, itemId, (string)change["before"]);
                    byte[] to = StateContent(repository, itemId, (string)change["after"]);
                    string full = path != null ? sandbox.FullPath(path) : null;
                    byte[] current = full != null && File.Exists(full) ? File.ReadAllBytes(full) : null;
                    // The stub compares each whole file with the change's before and after states,
                    // so a file that differs from both anywhere fails as one hunk and keeps its
                    // content. The daemon's patch merge instead works on the hunks of text within
                    // a file, which is what the someHunksFailed and someHunksMatched flags of its
                    // reply refer to.
                    if (full == null || !(Same(current, from) || Same(current, to)))
                    {
                        patchFailed = true;
                        continue;
                    }
                    matched = true;
                    if (to == null && current != null)
                        File.Delete(full);
                    else if (to != null)
                        Sandbox.WriteFile(full, to);
                }
                failed |= patchFailed;
                if (!patchFailed)
                    sandbox.Update(m => m.Patches.RemoveAll(p => p.Id == id));
            }
            return new JObject(new JProperty("someHunksFailed", failed), new JProperty("someHunksMatched", matched));
        }

        private static byte[] StateContent(RepositoryConnection repository, string itemId, string stateId)
        {
            if (stateId == null)
                return null;
            JObject answer = (JObject)repository.Operation("states", new JObject(new JProperty("items", new JArray(
                new JObject(new JProperty("itemId", itemId), new JProperty("stateId", stateId))))));
            return Tree.Content((JObject)answer["items"][0]);
        }

        private static bool Same(byte[] a, byte[] b)
        {
            return a == null ? b == null : b != null && a.SequenceEqual(b);
        }
    }
}
