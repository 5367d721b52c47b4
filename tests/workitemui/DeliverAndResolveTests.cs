using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using Tests.core;
using Tests.scm;
using Xunit;

namespace Tests.workitemui
{
    // Deliver and resolve (the change set menu's job): the change sets go to the flow target,
    // are linked to the work items, and those get the comment and are resolved. A work item the
    // repository doesn't know, or a change not checked in, stops it until the user says to go on.
    // Submitting for review links and comments without resolving, and can take the change sets
    // out of the workspace (suspend) while they are reviewed. Delivering all outgoing change sets
    // asks for work items to link when any of them has none.
    [Collection(RepositoryClientCollection.Name)]
    public class DeliverAndResolveTests
    {
        [Fact]
        public void DeliversLinksAndResolvesOnceTheUserGoesOnWithoutTheUnreachableWorkItem()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Work", standIns.Stream);
                string changeSet = standIns.Server.Scm.CommitFiles(workspace, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                string defect = standIns.Server.WorkItems.AddWorkItem(standIns.ProjectArea, "defect", "Fix the readme", "alice");

                DeliverAndResolveWorkItemOperation operation = new DeliverAndResolveWorkItemOperation(url, url, workspace, standIns.Stream,
                    new[] { changeSet }, new HashSet<string> { defect, "_gone" }, "Fixed in Main", true, null, null, false, 0);
                Assert.False(operation.Run(null));
                WorkItemResultDTO counts = ((DeliverAndResolveResultDTO)operation.Result).WorkItemResult;
                Assert.Equal(1, counts.NumberOfUnreachableWorkItems);
                Assert.Equal(2, counts.TotalWorkItems);
                Assert.DoesNotContain(changeSet, standIns.Server.Scm.ChangeSetHistory(standIns.Stream, standIns.Component));
                Assert.Equal("new", standIns.Server.WorkItems.Get(defect).State);

                // The handler's retry carries the user's answer on the same operation. A change not
                // checked in to the source stops it again, naming its configuration for the handler.
                operation.WorkItemDilemmaHandler.unreachableWorkItemInstruction = "continue";
                string sandbox = standIns.NewSandbox("resolve");
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, standIns.Repository, workspace, null, null);
                File.WriteAllText(Path.Combine(sandbox, "App", "readme.txt"), "Not checked in\n");
                Assert.False(operation.Run(null));
                Assert.Equal(standIns.Component, Assert.Single(operation.Result.ConfigurationsWithUncheckedInChanges).Configuration.ComponentItemId);

                operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
                Assert.True(operation.Run(null));
                Assert.Contains(changeSet, standIns.Server.Scm.ChangeSetHistory(standIns.Stream, standIns.Component));
                Assert.Equal(new[] { defect }, standIns.Server.Scm.WorkItemsOf(changeSet));
                Assert.Equal("resolved", standIns.Server.WorkItems.Get(defect).State);
                Assert.Contains("Fixed in Main", standIns.Server.WorkItems.Get(defect).Comments);
            }
        }

        [Fact]
        public void SubmitsForReviewLinkingCommentingAndSuspendingTheChangeSets()
        {
            using (ScmStandIns standIns = new ScmStandIns())
            {
                string url = standIns.Repository.ConnectionInfo.RepositoryURI;
                string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Work", standIns.Stream);
                string changeSet = standIns.Server.Scm.CommitFiles(workspace, standIns.Component, "alice", "Fix", new Dictionary<string, string> { { "App/readme.txt", "Fixed\n" } });
                string task = standIns.Server.WorkItems.AddWorkItem(standIns.ProjectArea, "task", "Review the fix", "alice");

                SubmitChangeSetForReviewOperation operation = new SubmitChangeSetForReviewOperation(url, workspace, new[] { changeSet },
                    new HashSet<string> { task }, "Please review", true, null, null, false, 0, null);
                Assert.True(operation.Run(null));
                Assert.Equal(0, operation.Result.WorkItemResult.NumberOfUnreachableWorkItems);
                Assert.Equal(new[] { task }, standIns.Server.Scm.WorkItemsOf(changeSet));
                Assert.DoesNotContain(changeSet, standIns.Server.Scm.ChangeSetHistory(workspace, standIns.Component));
                Assert.Equal("new", standIns.Server.WorkItems.Get(task).State);
                Assert.Contains("Please review", standIns.Server.WorkItems.Get(task).Comments);
            }
        }

        [Fact]
        public void DeliverAllAsksForWorkItemsWhenAnyChangeSetHasNone()
        {
            OutgoingFileSyncInformation linked = new OutgoingFileSyncInformation { workItemInfos = new[] { new WorkItemInfo("_defect", "12: Fix", "https://localhost/") } };
            OutgoingFileSyncInformation unlinked = new OutgoingFileSyncInformation { workItemInfos = new WorkItemInfo[0] };
            Assert.False(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { linked }));
            Assert.True(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { linked, unlinked, linked }));
            Assert.True(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { new OutgoingFileSyncInformation() }));
        }
    }
}
