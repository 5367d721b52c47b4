/*
 * Opens SCM items from feed notifications through the shared JazzSccProvider instance. The
 * NewsItem overload reads ids from custom attributes and forwards to the string overload, which
 * opens a compare against the previous baseline. OpenChangeSets shows the given change sets in the
 * provider's change set explorer view. If the provider instance is null, these calls do nothing.
 */
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;

namespace com.ibm.team.scm.ui.feeds {
    class OpenScmEventUtils {

        public static void OpenBaselineNotification(NewsItem newsItem, string repositoryUri) {
            string baselineId = newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_ITEM_ID);
            // The value read from the workspace tag is passed on as the workspaceId argument of
            // the string overload.
            string componentId = newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, FeedsConstants.CUSTOM_TAG_WORKSPACE);
            OpenBaselineNotification(baselineId, componentId, repositoryUri);
        }

        public static void OpenBaselineNotification(string baselineId, string workspaceId, string repositoryUri) {
            //don't open anything if we don't have the ids we need
            if (baselineId == null || workspaceId == null) {
                return;
            }

            JazzSccProvider jazzSccProvider = JazzSccProvider.Instance;
            if (jazzSccProvider != null) {
                new com.ibm.team.filesystem.changeset.handler.CompareOperationHandler(jazzSccProvider).ExecuteCompareWithPreviousBaselineExplicitly(repositoryUri, null, baselineId, workspaceId, null);
            }
        }

        /// <summary>
        /// Opens a set of change sets
        /// </summary>
        public static void OpenChangeSets(string repoURL, string[] changeSetIDs) {
            JazzSccProvider sccProvider = JazzSccProvider.Instance;
            if (sccProvider != null) {
                com.ibm.team.filesystem.changeset.handler.BaseHandler.ShowChangeSets(repoURL, null, changeSetIDs, sccProvider.GetChangeSetExplorerView(), "workspace");
            }
        }
    }
}
