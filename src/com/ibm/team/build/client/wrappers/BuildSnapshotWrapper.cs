/*
 * Contribution wrapper for build snapshots, created with an empty component name and no extended
 * properties, plus a settable owning workspace item ID.
 */
namespace com.ibm.team.build.client.wrappers {
    public class BuildSnapshotWrapper : BuildResultContributionWrapper {

        public BuildSnapshotWrapper(string repositoryURL, string contributionTypeId, string itemId, string contentId, long contentLength, string label, long timeTaken)
            : base(repositoryURL, contributionTypeId, itemId, contentId, contentLength, label, string.Empty, timeTaken, null) {


        }

        public string OwningWorkspaceItemId { get; set; }
    }
}
