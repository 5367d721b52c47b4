/*
 * Supplies command bindings for a team-area tree node. One opens the team area's editor in the web
 * UI when the parameter is a TeamAreaWrapper. The other reloads the children of the tree view's
 * selected item, and it takes the tree view, not the team area, as its parameter.
 */
using System;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.client;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class MyTeamAreaObjectCommandHandler
    {
        public static CommandBinding CreateOpenTeamAreaCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.OpenTeamAreaInWebUI,
                                    new ExecutedRoutedEventHandler(CmdExecuted_Open),
                                    new CanExecuteRoutedEventHandler(CmdCanExecute_Open));
        }

        private static void CmdExecuted_Open(Object sender, ExecutedRoutedEventArgs e)
        {
            WebUtil.OpenTeamAreaEditor(e.Parameter as TeamAreaWrapper);
        }

        private static void CmdCanExecute_Open(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (e.Parameter is TeamAreaWrapper);
        }

        public static CommandBinding CreateRefreshTeamAreaCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.RefreshTeamArea,
                                    new ExecutedRoutedEventHandler(CmdExecuted_RefreshTeamArea),
                                    new CanExecuteRoutedEventHandler(CmdCanExecute_RefreshTeamArea));
        }

        private static void CmdExecuted_RefreshTeamArea(Object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a CustomTreeView, or a view whose selection is not a
            // TATreeItem, makes this a no-op.
            CustomTreeView treeView = e.Parameter as CustomTreeView;
            if (treeView != null)
            {
                TATreeItem selectedTATreeItem = treeView.SelectedItem as TATreeItem;
                if (selectedTATreeItem != null)
                {
                    // The item is cleared first so the children added next replace the old ones;
                    // the pending-children computation then runs on the new set using the tree
                    // view's dispatcher.
                    selectedTATreeItem.Clear();
                    PendingChildrenComputer pendingChildren = new PendingChildrenComputer(treeView.Dispatcher);
                    MyTeamAreasManager.Instance.AddTeamAreaItemChildren(selectedTATreeItem);
                    pendingChildren.StartPendingChildrenComputation(selectedTATreeItem);
                }
            }
        }

        private static void CmdCanExecute_RefreshTeamArea(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; the checks happen in the execute handler instead.
            e.CanExecute = true;
        }
    }
}
