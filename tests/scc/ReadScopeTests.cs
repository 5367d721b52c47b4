/*
 * Checks ReadScopeUtils.ComputeReadScope for owners that are a contributor, a project area and a
 * team area, under read permission modes 0 and 1. A contributor under mode 0 gives public scope; a
 * project area under mode 0 gives project scope deferring to that area by id and name; a team area
 * under mode 1 gives team-private scope with the team's name; a contributor under mode 1 resolves
 * to unknown.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process;
using com.ibm.team.repository;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;
using Tests.clients;
using Tests.core;
using Xunit;

namespace Tests.scc
{
    // The read scope the workspace, stream and component editors and properties show: the
    // repository's read permission mode (0 public, 1 private, 2 shared) with the owner and context,
    // resolved against the process areas of the server stand-in.
    [Collection(RepositoryClientCollection.Name)]
    public class ReadScopeTests : ClientTestBase
    {
        public ReadScopeTests()
        {
            // Connect sets up Repository, which Compute passes on to ComputeReadScope.
            Connect();
        }

        /// <summary>
        /// Every call here passes a null context, so each scope comes from the owner and the mode
        /// alone.
        /// </summary>
        private SourceArtifactVisibility Compute(IAuditableHandle owner, int mode, string context)
        {
            return ReadScopeUtils.ComputeReadScope(Repository, owner, mode, context, new NullProgressMonitor());
        }

        [Fact]
        public void PublicAndPrivateModesResolveToTheirScopeAndTheAreaName()
        {
            SourceArtifactVisibility everyone = Compute(new ContributorHandle { ItemId = AliceItemId }, 0, null);
            Assert.Equal(VisibilityData.PUBLIC_SCOPE, everyone.Visibility);

            SourceArtifactVisibility project = Compute(new ProjectAreaHandle { ItemId = ProjectAreaId }, 0, null);
            Assert.Equal(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, project.Visibility);
            Assert.Equal(ProjectAreaId, project.DefersToItemId);
            Assert.Equal("Project One", project.OptionalDeferToName);

            SourceArtifactVisibility team = Compute(new ProjectAreaHandle { ItemId = TeamAreaId }, 1, null);
            Assert.Equal(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, team.Visibility);
            Assert.Equal("Team A", team.OptionalDeferToName);

            Assert.Equal(VisibilityData.UNKNOWN_SCOPE, Compute(new ContributorHandle { ItemId = AliceItemId }, 1, null).Visibility);
        }
    }
}
