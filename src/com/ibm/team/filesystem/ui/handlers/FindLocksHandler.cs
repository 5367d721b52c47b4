/*
 * Handles the find-locks command of the pending-changes view. The command is enabled only while
 * the control's tree shows at least one node. Running it builds a map from stream ids to
 * repository URLs and passes that map to SearchLocksHandler, which displays the locks of flow
 * targets. ActionTitle and ErrorMessage supply the resource strings for the command's title and
 * its failure text.
 */
namespace com.ibm.team.filesystem.ui.handlers {
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.ui.core;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.scm.ui.util;
    using System.Collections.Generic;

    public class FindLocksHandler : CommandHandler {

        private readonly AbstractPendingChangesControl parentControl;

        public FindLocksHandler(AbstractPendingChangesControl parentControl) :
            base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.FindLocksCommand) {
            this.parentControl = parentControl;
        }

        public override string ActionTitle {
            get { return FilesystemUIResources.FindLocksTitle; }
        }

        override protected string ErrorMessage {
            get { return FilesystemUIResources.FindLocksFailed; }
        }

        override protected void PerformExecute(object sender, ExecutedRoutedEventArgs ea) {
            // Without a parent control the command does nothing.
            if (parentControl != null) {
                var streamId2RepositoryUrl = LockUnlockUtility.GetStreamId2RepositoryURL();
                SearchLocksHandler.DisplayFlowTargetLocks(streamId2RepositoryUrl);
            }
        }

        override protected bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {

            // No nodes visible in the tree
            List<PCTreeItem> selectedItems = parentControl.GetVisibleNodes();
            // A null list and an empty list both disable the command.
            if (selectedItems == null || selectedItems.Count == 0) return false;

            return true;
        }
    }
}
