/*
 * Opens a compare view for one change within a port, choosing between a change-detail compare and
 * a content compare. The choice depends only on the constructor arguments, and all the work is
 * delegated to OpenCompareEditor. An ExternalComparePreferencesException does not escape: its
 * error is stored in compareResult and Run returns false.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.client.operations.port
{
    public class OpenChangeInCompareEditorOperation : AbstractOperation
    {
        private readonly string repositoryUrl;
        private readonly string workspaceId;
        private readonly string componentId;
        private readonly string cfa;
        private readonly string name;
        private readonly string changeDetailId;
        private readonly string versionableId;
        private readonly bool isPropertyChange;

        /// <summary>
        /// Set when the external compare tool is not configured; Run then returns false.
        /// </summary>
        public OpenCompareEditor.ExternalCompareOptionsError compareResult;

        /// <summary>
        /// This short form is for content changes: isPropertyChange is false and changeDetailId is
        /// null, so Run can only take the content-compare branch.
        /// </summary>
        public OpenChangeInCompareEditorOperation(string repositoryUrl, string workspaceId, string componentId,
            string cfa, string versionableId, string name)
            : this(repositoryUrl, workspaceId, componentId, cfa, versionableId, name, false, null)
        {
        }

        public OpenChangeInCompareEditorOperation(string repositoryUrl, string workspaceId, string componentId,
            string cfa, string versionableId, string name, bool isPropertyChange, string changeDetailId)
        {
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.componentId = componentId;
            this.cfa = cfa;
            this.versionableId = versionableId;
            this.isPropertyChange = isPropertyChange;
            this.changeDetailId = changeDetailId;
            this.name = name;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            try
            {
            // A property change is compared by detail only when a detail id is present. Otherwise,
            // e.g. isPropertyChange true with a null detail id, Run falls through to the content
            // compare if versionableId is set. If neither branch matches, nothing is opened and
            // Run still returns true.
            if (isPropertyChange && changeDetailId != null)
            {
                OpenCompareEditor.OpenChangeDetailCompare(cfa, repositoryUrl,
                    workspaceId, componentId, versionableId, changeDetailId, monitor);
            }
            else if (versionableId != null)
            {
                OpenCompareEditor.OpenOnContentChangeCompare(cfa, repositoryUrl,
                    workspaceId, componentId, versionableId, name, monitor);
            }
            }
            catch (ExternalComparePreferencesException e)
            {
                // Only this exception type is caught; any other failure from the compare calls
                // propagates to the caller.
                compareResult = e.error;
                return false;
            }

            return true;
        }
    }
}
