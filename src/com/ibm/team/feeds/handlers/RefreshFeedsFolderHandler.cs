/*
 * Always-enabled command handler that refreshes the whole feeds folder through
 * FeedHelper.RefreshFeedsFolder; neither method uses the stored tree.
 */
using System.Windows.Controls;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds.handlers
{
    class RefreshFeedsFolderHandler
    {
        private TreeView parent;

        public RefreshFeedsFolderHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            FeedHelper.RefreshFeedsFolder();
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // No selection is needed, because the refresh covers the whole folder.
            e.CanExecute = true;
        }
    }
}
