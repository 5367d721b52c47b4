/*
 * Routed-command handler that opens the feeds selected in a tree. Execution hands each selected
 * FeedTreeItem to VisualStudioFeedsHelper.OpenSelectedFeed, together with the tool-window provider
 * captured at construction. Enablement checks only the current SelectedItem. The handler does
 * nothing when the tree is not a CustomTreeView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.feeds.handlers
{
    class OpenFeedCommandHandler
    {

        private CustomTreeView parent = null;
        private IFeedsToolWindowProvider provider;

        public OpenFeedCommandHandler(object sender, TreeView parent)
        {
            this.parent = parent as CustomTreeView;

            // provider stays null unless the sender given to the constructor implements
            // IFeedsToolWindowProvider, and that null is still passed on to OpenSelectedFeed.
            if (sender is IFeedsToolWindowProvider)
                provider = sender as IFeedsToolWindowProvider;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            if (parent != null)
            {
                List<Object> selectedItems = parent.GetSelectedItems();
                if (selectedItems.Count > 0)
                {
                    Object o;
                    // Each feed in a multi-selection is opened in turn, in selection order.
                    foreach (Object selectedItem in selectedItems)
                    {
                        o = selectedItem as TreeItem;
                        if (o != null)
                        {
                            if (o is FeedTreeItem)
                            {
                                VisualStudioFeedsHelper.OpenSelectedFeed(o as TreeItem, provider);
                            }
                        }
                    }
                }
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (parent != null)
            {
                Object o = parent.SelectedItem as TreeItem;
                if (o != null)
                {
                    if (o is FeedTreeItem)
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
            }
            e.CanExecute = false;
        }
    }
}
