// Stand-in for the local source-control daemon: the work items of change sets.
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The methods of <c>IFileSystemWorkItemRestClient</c> that link change sets to work items
    /// (the link is kept by the repository with the change set).
    /// </summary>
    internal static class WorkItemServices
    {
        public const string Service = "com.ibm.team.filesystem.client.workitems.IFileSystemWorkItemRestClient";

        public static void Register(DaemonHost host, DaemonState state)
        {
            // void postAddWorkItem / postRemoveWorkItem(ParmsPostChangeSetWorkItem { repositoryUrl,
            // changeSetId, workItemItemId, workspaceId })
            host.Post(Service, "addWorkItem", call => Link(state, call, false));
            host.Post(Service, "removeWorkItem", call => Link(state, call, true));

            // AddChangeRequestDTO IFilesystemRestClient.postAddChangeRequest(ParmsPostAddChangeRequest
            // { repositoryUrl, changeSetId, targetOslcResourceUri, targetLabel, ... }): the change set
            // gets its link to the change request; the back link is the client's part.
            host.Post(FilesystemServices.Service, "addChangeRequest", call =>
            {
                lock (state.Sync)
                {
                    state.Repository(call.Get("repositoryUrl")).Operation("addChangeRequest", new JObject(
                        new JProperty("changeSetId", call.Get("changeSetId")),
                        new JProperty("targetUri", call.Get("targetOslcResourceUri")),
                        new JProperty("targetComment", call.Get("targetLabel"))));
                    state.Channel.Refresh();
                    return Reply.Object(Dtos.ChangeSetNamespace + ".AddChangeRequestDTO", new JObject(
                        new JProperty("linkAdded", true), new JProperty("backLinkAdded", false)));
                }
            });

            // RemoveChangeRequestDTO IFilesystemRestClient.postRemoveChangeRequest(
            // ParmsPostRemoveChangeRequest { repositoryUrl, changeSetId, targetRepositoryUrl,
            // targetOslcResourceUri, force }): the change set's link to the change request goes;
            // the back link on the change request is the client's part, so backLinkRemoved is false.
            host.Post(FilesystemServices.Service, "removeChangeRequest", call =>
            {
                lock (state.Sync)
                {
                    state.Repository(call.Get("repositoryUrl")).Operation("removeChangeRequest", new JObject(
                        new JProperty("changeSetId", call.Get("changeSetId")),
                        new JProperty("targetUri", call.Get("targetOslcResourceUri"))));
                    state.Channel.Refresh();
                    return Reply.Object(Dtos.ChangeSetNamespace + ".RemoveChangeRequestDTO", new JObject(new JProperty("backLinkRemoved", false)));
                }
            });
        }

        private static JObject Link(DaemonState state, DaemonCall call, bool remove)
        {
            lock (state.Sync)
            {
                RepositoryConnection repository = state.Repository(call.Get("repositoryUrl"));
                repository.Operation("linkWorkItem", new JObject(
                    new JProperty("changeSetId", call.Get("changeSetId")),
                    new JProperty("workItemItemId", call.Get("workItemItemId")),
                    new JProperty("remove", remove)));
                state.Channel.Refresh();
                return Reply.Void();
            }
        }
    }
}
