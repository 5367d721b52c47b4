// Stand-in for the local source-control daemon: deliver and resolve, or submit for review, the work
// items of change sets.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private const string WorkItemsNamespace = "com.ibm.team.filesystem.workitems.rest";

        private static void RegisterWorkItemFlow(DaemonHost host, DaemonState state)
        {
            // DeliverAndResolveResultDTO IFileSystemWorkItemRestClient.postDeliverAndResolve(
            // ParmsPostDeliverAndResolve { source, target, changeSets[], workItemIds[] {repositoryUri,
            // workItemId}, workItemComment, shouldResolve, workItemHandler, pendingChangesHandler }):
            // delivers the change sets, links each to the work items, and comments on them and
            // resolves them. Work items the repository doesn't know are unreachable: the reply is
            // cancelled with their count, unless the instruction is to continue without them.
            // Unchecked-in changes of the delivered components cancel it too (and are named), as
            // for deliver.
            host.Post(WorkItemServices.Service, "deliverAndResolve", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSets", "workItemIds");
                JObject request = new JObject(new JProperty("sourceWorkspace", parms["source"]), new JProperty("targetWorkspace", parms["target"]));
                Delivery delivery = new Delivery(state, request, null, FormTree.Strings(parms["changeSets"]));
                JObject workItemResult;
                List<string> known = KnownWorkItems(delivery.Repository, parms, out workItemResult);

                bool cancel = UnreachableCancel(parms, workItemResult);
                JArray uncheckedIn = cancel ? null : UncheckedIn(state, new[] { new KeyValuePair<string, ICollection<string>>(delivery.SourceId, delivery.ComponentIds) },
                    new JObject(new JProperty("pendingChangesDilemmaHandler", parms["pendingChangesHandler"])));
                if (cancel || uncheckedIn != null)
                {
                    JObject cancelled = new JObject(new JProperty("cancelled", true), new JProperty("workItemResult", workItemResult));
                    if (uncheckedIn != null)
                        cancelled.Add("configurationsWithUncheckedInChanges", uncheckedIn);
                    return Reply.Object(WorkItemsNamespace + ".DeliverAndResolveResultDTO", cancelled);
                }

                LinkWorkItems(delivery.Repository, delivery.ChangeSets, known);
                delivery.Deliver();
                delivery.Repository.Operation("resolveWorkItems", new JObject(
                    new JProperty("workItemIds", new JArray(known.Cast<object>().ToArray())),
                    new JProperty("comment", (string)parms["workItemComment"]),
                    new JProperty("resolve", (string)parms["shouldResolve"] == "true")));
                state.Channel.Refresh();
                return Reply.Object(WorkItemsNamespace + ".DeliverAndResolveResultDTO", new JObject(
                    new JProperty("cancelled", false),
                    new JProperty("componentsToFlow", false),
                    new JProperty("flowToNonDefaultTarget", false),
                    new JProperty("workItemResult", workItemResult)));
            }));

            // SubmitForReviewResultDTO IFileSystemWorkItemRestClient.postSubmitForReview(
            // ParmsPostSubmitForReview { changeSetsToReview[] { source, changeSetIds[] }, workItemIds[],
            // workItemComment, suspendChangeSets, pendingChangesHandler, workItemHandler }): suspends
            // the change sets when asked (unchecked-in changes cancel, as for a suspend), links them to
            // the work items and comments on those; unreachable work items cancel as for deliver and
            // resolve. The stand-in keeps no approvals, so reviewers are not recorded.
            host.Post(WorkItemServices.Service, "submitForReview", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("changeSetsToReview", "changeSetsToReview.changeSetIds", "workItemIds");
                List<JObject> reviews = FormTree.Objects(parms["changeSetsToReview"]);
                RepositoryConnection repository = state.Repository((string)reviews[0].SelectToken("source.repositoryUrl"));
                JObject workItemResult;
                List<string> known = KnownWorkItems(repository, parms, out workItemResult);
                if (UnreachableCancel(parms, workItemResult))
                {
                    return Reply.Object(WorkItemsNamespace + ".SubmitForReviewResultDTO", new JObject(
                        new JProperty("cancelled", true), new JProperty("workItemResult", workItemResult)));
                }

                if ((string)parms["suspendChangeSets"] == "true")
                {
                    foreach (JObject review in reviews)
                    {
                        JObject suspended = ChangeSetOperation(state, new JObject(
                            new JProperty("workspace", review["source"]),
                            new JProperty("changeSetItemIds", review["changeSetIds"]),
                            new JProperty("pendingChangesDilemmaHandler", parms["pendingChangesHandler"])), "suspend");
                        if ((bool)suspended["cancelled"])
                        {
                            suspended.Add("workItemResult", workItemResult);
                            return Reply.Object(WorkItemsNamespace + ".SubmitForReviewResultDTO", suspended);
                        }
                    }
                }
                LinkWorkItems(repository, reviews.SelectMany(r => FormTree.Strings(r["changeSetIds"])), known);
                repository.Operation("resolveWorkItems", new JObject(
                    new JProperty("workItemIds", new JArray(known.Cast<object>().ToArray())),
                    new JProperty("comment", (string)parms["workItemComment"]),
                    new JProperty("resolve", false)));
                state.Channel.Refresh();
                return Reply.Object(WorkItemsNamespace + ".SubmitForReviewResultDTO", new JObject(
                    new JProperty("cancelled", false), new JProperty("workItemResult", workItemResult)));
            }));
        }

        // The request's work items the repository knows; workItemResult counts the unreachable ones.
        private static List<string> KnownWorkItems(RepositoryConnection repository, JObject parms, out JObject workItemResult)
        {
            List<string> workItems = FormTree.Objects(parms["workItemIds"]).Select(w => (string)w["workItemId"]).Distinct().ToList();
            List<string> known = repository.Operation("knownWorkItems", new JObject(
                new JProperty("workItemIds", new JArray(workItems.Cast<object>().ToArray()))))["known"].Select(t => (string)t).ToList();
            workItemResult = new JObject(
                new JProperty("numberOfUnreachableWorkItems", workItems.Count - known.Count),
                new JProperty("totalWorkItems", workItems.Count));
            return known;
        }

        // Unreachable work items cancel unless the instruction is to continue without them.
        private static bool UnreachableCancel(JObject parms, JObject workItemResult)
        {
            return (int)workItemResult["numberOfUnreachableWorkItems"] > 0
                && (string)parms.SelectToken("workItemHandler.unreachableWorkItemInstruction") != "continue";
        }

        private static void LinkWorkItems(RepositoryConnection repository, IEnumerable<string> changeSets, List<string> workItems)
        {
            foreach (string changeSet in changeSets)
            {
                foreach (string workItem in workItems)
                    repository.Operation("linkWorkItem", new JObject(new JProperty("changeSetId", changeSet), new JProperty("workItemItemId", workItem)));
            }
        }
    }
}
