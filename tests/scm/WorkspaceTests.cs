using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Workspace = com.ibm.team.scm.Workspace;
using WorkspaceDTO = com.ibm.team.scm.rest.dto.WorkspaceDTO;
using Tests.core;
using Xunit;

namespace Tests.scm
{
    // The workspace jobs that go through the daemon: create a repository workspace or a stream
    // from a stream, read its details, rename it, delete it.
    [Collection(RepositoryClientCollection.Name)]
    public class WorkspaceTests : System.IDisposable
    {
        /// <summary>
        /// Built per test instance, so every test starts from the same seeded repository with alice
        /// logged in.
        /// </summary>
        private readonly ScmStandIns standIns = new ScmStandIns();
        private readonly FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
        /// <summary>
        /// Main as the client sees it; its Workspace and Components are the seed for the create
        /// calls below.
        /// </summary>
        private readonly WorkspaceDTO main;

        public WorkspaceTests()
        {
            main = ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, standIns.Stream, null);
        }

        public void Dispose()
        {
            standIns.Dispose();
        }

        [Fact]
        public void CreatesReadsRenamesAndDeletesAWorkspace()
        {
            // Seeds the new workspace from Main with every component Main holds.
            WorkspaceWorkingCopy created = filesystemClient.CreateWorkspace(standIns.Repository, "Alice Work", "My work",
                main.Workspace, main.Components.ToList(), null);

            Assert.Equal("Alice Work", created.DTO.Name);
            Assert.Equal("My work", created.DTO.Description);
            Assert.False(created.DTO.Stream);
            Assert.Same(standIns.Repository, created.Parent);
            // On the server: seeded from the stream, flowing to it.
            Assert.Equal(standIns.Server.Scm.ChangeSetHistory(standIns.Stream, standIns.Component),
                standIns.Server.Scm.ChangeSetHistory(created.DTO.ItemId, standIns.Component));
            // Read from the server, not the client, to show the new workspace really got Main's
            // content.
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(created.DTO.ItemId, standIns.Component, "App/readme.txt"));

            WorkspaceDetailsDTO details = filesystemClient.GetWorkspaceDetails(standIns.Repository, created.DTO.ItemId, true, true, null);
            WorkspaceComponentDTO component = Assert.Single(details.Components);
            Assert.Equal("Core", component.Name);
            // Exactly one flow entry, to Main, with current and default flags set for both
            // directions.
            WorkspaceFlowEntryDTO flow = Assert.Single(details.FlowEntries);
            Assert.Equal(standIns.Stream, flow.WorkspaceItemId);
            Assert.True(flow.CurrentIncomingFlow && flow.CurrentOutgoingFlow && flow.DefaultIncomingFlow && flow.DefaultOutgoingFlow);
            // The owner is alice, the logged-in user, even though bob made the seeding commit.
            Assert.Equal(standIns.Server.GetUserItemId("alice"), details.Owner.ItemId);

            // The editor's save: name, description and visibility.
            WorkspaceDetailsDTO saved = filesystemClient.SaveChangesToWorkspace(standIns.Repository, created.DTO.ItemId, "Alice Edited", "Edited description",
                false, null, "public_scope", null, null, null, null, null, null, null);
            // The returned details carry the name and read scope; the description is checked by
            // reading the workspace again.
            Assert.Equal("Alice Edited", saved.Name);
            Assert.Equal("public_scope", saved.ReadScope.ReadScope);
            Assert.Equal("Edited description", ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, created.DTO.ItemId, null).Workspace.Description);

            filesystemClient.RenameWorkspace(standIns.Repository, created.DTO, "Alice Renamed", null);
            Assert.Equal("Alice Renamed", ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, created.DTO.ItemId, null).Workspace.Name);

            // Checked twice: the server no longer finds it by name, and a client read fails with
            // status 404.
            filesystemClient.DeleteWorkspace(standIns.Repository, created.DTO.ItemId, "Alice Renamed", false, null);
            Assert.Null(standIns.Server.Scm.FindWorkspace("Alice Renamed"));
            TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(() =>
                ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, created.DTO.ItemId, null));
            Assert.Equal(404, e.StatusCode);
        }

        [Fact]
        public void CreatesAddsAndRemovesComponents()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            Workspace dto = ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, workspace, null).Workspace;

            // The call returns the workspace's whole component list, so Core is there beside Docs;
            // names are sorted because the order is not fixed.
            List<IHierarchicalComponentWorkingCopy> afterCreate = filesystemClient.CreateNewComponentForWorkspace(standIns.Repository, dto, "Docs", null);
            Assert.Equal(new[] { "Core", "Docs" }, afterCreate.Select(c => c.Name).OrderBy(n => n).ToArray());
            string docs = afterCreate.Single(c => c.Name == "Docs").ItemId;
            // The new component also exists repository-wide, not only in this workspace.
            Assert.Contains("Docs", ScmClient.DefaultInstance.GetAllComponentsInRepository(standIns.Repository, null).Select(c => c.Name));

            List<IHierarchicalComponentWorkingCopy> afterRemove = filesystemClient.DeleteComponentFromWorkspace(standIns.Repository, dto, docs, null);
            Assert.Equal(new[] { "Core" }, afterRemove.Select(c => c.Name).ToArray());

            // Added again from another workspace that has it: with that one's configuration.
            string other = standIns.Server.Scm.AddWorkspace("alice", "Alice Other", null, docs);
            // Gives Docs content in the other workspace, so a later read can show which
            // configuration the add took.
            standIns.Server.Scm.CommitFiles(other, docs, "alice", "Docs content", new Dictionary<string, string> { { "Guide/intro.txt", "Intro\n" } });
            ComponentWorkingCopy docsCopy = new ComponentWorkingCopy(docs, "Docs", dto, standIns.Repository, standIns.Server.GetUserItemId("alice"), 1, "Initial Baseline", false, new SourceArtifactVisibility("public_scope", null));
            // Adds Docs from the other workspace while Core stays; the result lists both.
            List<ComponentWorkingCopy> afterAdd = filesystemClient.AddComponentsToWorkspace(standIns.Repository, workspace, new List<string> { standIns.Component }, other, new List<ComponentWorkingCopy> { docsCopy }, null);
            Assert.Equal(new[] { "Core", "Docs" }, afterAdd.Select(c => c.Name).OrderBy(n => n).ToArray());
            // The file committed in the other workspace is now in this one, so Docs came with that
            // workspace's configuration.
            Assert.Equal("Intro\n", standIns.Server.Scm.FileContent(workspace, docs, "Guide/intro.txt"));
        }

        [Fact]
        public void ChangesTheFlowTargetOfAWorkspace()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            string feature = standIns.Server.Scm.AddStream(standIns.ProjectArea, "Feature", standIns.Component);

            // All four flow flags are true, so Feature becomes both the current and the default
            // target.
            filesystemClient.AddOrChangeWorkspaceFlowTarget(standIns.Repository, workspace, standIns.Repository, feature, true, true, true, true, null);

            WorkspaceDetailsDTO details = filesystemClient.GetWorkspaceDetails(standIns.Repository, workspace, false, true, null);
            // Two entries: the old target is kept beside the new one, not replaced.
            Assert.Equal(2, details.FlowEntries.Length);
            WorkspaceFlowEntryDTO current = details.FlowEntries.Single(f => f.CurrentIncomingFlow);
            Assert.Equal(feature, current.WorkspaceItemId);
            Assert.True(current.CurrentOutgoingFlow && current.DefaultIncomingFlow && current.DefaultOutgoingFlow);
            // This local main hides the field of the same name; here it is Main's flow entry.
            WorkspaceFlowEntryDTO main = details.FlowEntries.Single(f => f.WorkspaceItemId == standIns.Stream);
            // Main stays listed, but neither current flag is still set on it.
            Assert.False(main.CurrentIncomingFlow || main.CurrentOutgoingFlow);
        }

        [Fact]
        public void CreatesAStreamOfTheProjectArea()
        {
            // Owned by the project area rather than a user, and seeded from Main with its
            // components.
            StreamWorkingCopy stream = filesystemClient.CreateStream(standIns.Repository, "Feature", "A feature stream",
                standIns.ProjectArea, ScmClient.PROJECT_AREA, main.Workspace, main.Components.ToList(), null, null);

            Assert.Equal("Feature", stream.DTO.Name);
            Assert.True(stream.DTO.Stream);
            // The owner is the project area's item id, the same id ParentProjectArea reports.
            Assert.Equal(standIns.ProjectArea, stream.DTO.Owner.ItemId);
            Assert.Equal(standIns.ProjectArea, stream.ParentProjectArea.DTO.ItemId);
            Assert.Equal("Hello\n", standIns.Server.Scm.FileContent(stream.DTO.ItemId, standIns.Component, "App/readme.txt"));
            // A "*" search of streams lists the new stream.
            Assert.Contains("Feature", ScmClient.DefaultInstance.GetStreamsBasedOnCriteria(standIns.Repository, "*", null, null).Items.Select(i => i.Workspace.Name));
        }

        [Fact]
        public void AFlatComponentListLeavesOutAComponentWithoutABaseline()
        {
            // Built by hand with only an id and a name, so the component has no baseline.
            WorkspaceComponentDTO noBaseline = new WorkspaceComponentDTO { ItemId = "_NoBaseline0000000000000", Name = "New" };

            // The only component has no baseline, so the hierarchy comes back empty.
            Assert.Empty(SubcomponentsUtil.CreateComponentHierarchy(standIns.Repository, main.Workspace,
                new List<WorkspaceComponentDTO> { noBaseline }, null));
        }

        [Fact]
        public void RefreshingComponentsRefillsTheListACallerHolds()
        {
            string workspace = standIns.Server.Scm.AddWorkspace("alice", "Alice Dev", standIns.Stream);
            WorkspaceWorkingCopy copy = new WorkspaceWorkingCopy(standIns.Repository, ScmClient.DefaultInstance.GetWorkspace(standIns.Repository, workspace, null).Workspace);
            MyWorkspacesData data = new MyWorkspacesData(null);
            // The list is taken before the refresh, so the test can check that the refresh reuses
            // it.
            List<IHierarchicalComponentWorkingCopy> held = data.GetHierarchicalComponentList(copy, false, null);

            data.RefreshComponentsForWorkspace(copy, null);

            // Same instance: the refresh refills the cached list in place, so a caller holding it
            // sees the new content.
            Assert.Same(held, data.GetComponentHierarchyFromCache(copy));
            Assert.Equal(new[] { "Core" }, held.Select(c => c.Name).ToArray());
        }

        [Fact]
        public void DeletingAnUnknownWorkspaceFails()
        {
            // An id the server does not know makes the delete throw rather than do nothing.
            Assert.Throws<TeamRepositoryException>(() =>
                filesystemClient.DeleteWorkspace(standIns.Repository, "_NoSuchWorkspace00000000", "Nothing", false, null));
        }
    }
}
