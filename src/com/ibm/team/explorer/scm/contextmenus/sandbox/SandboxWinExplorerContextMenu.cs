/*
 * Builds the right-click menu for sandbox nodes in a tree view. ExportSandboxContextMenu collects
 * the sandbox working copies behind the selected tree items, opens an empty context menu and
 * passes a Selection of those sandboxes to ContextMenuHelper, which fills that menu from
 * contributions such as CreateMenuItems here. CreateMenuItems reacts only when the parent view is
 * a CustomTreeView and every selected element is a SandboxWorkingCopy. It then always adds a
 * remove item, and for exactly one sandbox adds further items chosen by whether that sandbox is
 * the current one. Each item factory gives its item the tree view as command parameter and a
 * command binding built for that same view.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.contextmenus.sandbox
{
    /// <summary>
    /// Menu Contribution for Sandbox context menu
    /// </summary>
    public class SandboxWinExplorerContextMenu : MenuContribution
    {

        /// <summary>
        /// Creates the context menu for the currently selected sandbox during MouseClickUp event
        /// </summary>
        /// <param name="e"></param>
        /// <param name="selectedTreeView"></param>
        public static void ExportSandboxContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            List<object> selectedItems = selectedTreeView.GetSelectedItems();
            // Capacity is preset to the selection size, which is the upper bound on how many
            // sandboxes can be found.
            List<SandboxWorkingCopy> sandboxes = new List<SandboxWorkingCopy>(selectedItems.Count);
            foreach (var item in selectedItems)
            {
                // Entries that are not TreeItems, or whose Handle is not a SandboxWorkingCopy, are
                // skipped, so the list can be shorter than the selection or even empty.
                if (item is TreeItem)
                {
                    TreeItem treeItem = item as TreeItem;
                    SandboxWorkingCopy sandbox = treeItem.Handle as SandboxWorkingCopy;
                    if (sandbox != null)
                    {
                        sandboxes.Add(sandbox);
                    }
                }
            }

            // The menu is opened and enabled before it has any items; this same instance is then
            // handed to ContextMenuHelper to receive the contributed items.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;

            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, sandboxes), contextMenu);
            // Marking the routed event handled stops it from travelling further once this menu has
            // been built.
            e.Handled = true;

        }

        /// <summary>
        /// Create the  sandbox context menu
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="result"></param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Both tests must pass; a mixed selection, such as a sandbox together with some other
            // kind of element, gets no items from this contribution.
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(SandboxWorkingCopy)))
            {
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as SandboxWorkingCopy[], result);
            }
        }

        /// <summary>
        /// Create Sandbox context menu
        /// </summary>
        /// <param name="selectedTreeView"></param>
        /// <param name="sandboxes"></param>
        /// <param name="result"></param>
        private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<SandboxWorkingCopy> sandboxes, ICollection<ContributedMenuItem> result)
        {

            // Remove is added before the count check, so it is offered for any number of selected
            // sandboxes, including several at once.
            ContributedMenuItem deleteSandboxMenuItem = CreateDeleteSandboxMenuItem(selectedTreeView);
            result.Add(deleteSandboxMenuItem);

            // With zero sandboxes or two or more, remove is the only item; everything below
            // applies to a single sandbox.
            if (sandboxes.Count != 1)
            {
                return;
            }
            // The single sandbox's details are read from the tree's SelectedItem rather than from
            // the sandboxes collection, and the cast assumes that item is a TreeItem.
            TreeItem selectedItem = (TreeItem)selectedTreeView.SelectedItem;

            String sandboxName = String.Empty;

            // If the selected item's handle is not a SandboxWorkingCopy, the method returns with
            // only the remove item added.
            if (selectedItem.Handle is SandboxWorkingCopy)
            {
                SandboxWorkingCopy sandboxWorkingCopy = selectedItem.Handle as SandboxWorkingCopy;
                sandboxName = sandboxWorkingCopy.DisplayName;
            }
            else
            {
                return;
            }

            // Determine if the selected sandbox is in the sandbox history
            bool isFileFromHistory = false;
            // The flag becomes true only when the parent is a SandboxHistoryTreeItem whose Type is
            // something other than HISTORY. Items with no parent, a parent of another type, or a
            // HISTORY-type parent leave it false.
            if (selectedItem.Parent != null)
            {
                SandboxHistoryTreeItem sandboxParentItem = selectedItem.Parent as SandboxHistoryTreeItem;
                if (sandboxParentItem != null)
                {
                    if (sandboxParentItem.Type != SandboxHistoryTreeItemType.HISTORY)
                    {
                        isFileFromHistory = true;
                    }
                }
            }

            // Set current is offered when the sandbox is not current, or when the flag is set. For
            // example, the current sandbox under a non-HISTORY history item still gets it, while
            // the current sandbox anywhere else does not.
            if (!SandboxUtil.IsCurrentSandbox(sandboxName) || isFileFromHistory)
            {
                ContributedMenuItem setCurrentMenuItem = CreateSetCurrentMenuItem(selectedTreeView);
                result.Add(setCurrentMenuItem);
            }

            // Show pending changes is offered only for the current sandbox; IsCurrentSandbox is
            // evaluated again here and below with the same name.
            if (SandboxUtil.IsCurrentSandbox(sandboxName))
            {
                ContributedMenuItem showPendingChangesMenuItem = CreateShowPendingChangesMenuItem(selectedTreeView);
                result.Add(showPendingChangesMenuItem);
            }
         
            // Copy location, open in Windows Explorer and refresh are added for every single
            // sandbox, whether or not it is current.
            ContributedMenuItem copySandboxMenuItem = CreateCopySandboxMenuItem(selectedTreeView);
            result.Add(copySandboxMenuItem);

            ContributedMenuItem openInWindowsExplorerMenuItem = CreateOpenInWindowsExplorerMenuItem(selectedTreeView);
            result.Add(openInWindowsExplorerMenuItem);

            ContributedMenuItem refreshMenuItem = CreateRefreshMenuItem(selectedTreeView);
            result.Add(refreshMenuItem);

            // Load rule generation is offered only for the current sandbox.
            if (SandboxUtil.IsCurrentSandbox(sandboxName))
            {
                ContributedMenuItem generateLoadRuleMenuItem = CreateGenerateLoadRuleMenuItem(selectedTreeView);
                result.Add(generateLoadRuleMenuItem);
            }
        }

        /// <summary>
        /// Remove item in the ZZ_ACTION_ITEMS group with relevance 85. Its icon is looked up by
        /// file name, and its binding is created for this tree view.
        /// </summary>
        private ContributedMenuItem CreateDeleteSandboxMenuItem(CustomTreeView selectedTreeView)
        {

            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.RemoveSandbox, 
                Header = ScmTANContributions_WinExplorerResources.REMOVE_MENU,
                Icon = SCMImageCollection.GetImage("remove_co.gif"),
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateRemoveSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.ZZ_ACTION_ITEMS,
                Relevance = 85
            };
        }

        /// <summary>
        /// Open item in the FOLDER group with relevance 85, explicitly enabled. It uses the icon
        /// constant from SCMImageCollection rather than a file name.
        /// </summary>
        private ContributedMenuItem CreateOpenInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {

            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.OpenInWindowsExplorer,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON),
                Header = ScmTANContributions_WinExplorerResources.BROWSE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateOpenInWindowsExplorerCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.FOLDER,
                Relevance = 85,
                IsEnabled = true
            };
        }

        private ContributedMenuItem CreateExploreInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {

            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.ExploreInWindowsExplorer,  
                Header = ScmTANContributions_WinExplorerResources.SANDBOX_EXPLORE_IN_WIN_EXLORER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateExploreInWindowsExplorerCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 84,
                IsEnabled = true
            };
        }

        /// <summary>
        /// Copy-location item with no icon, placed in ZZ_ACTION_ITEMS at relevance 80, below
        /// remove's 85 in the same group.
        /// </summary>
        private static ContributedMenuItem CreateCopySandboxMenuItem(CustomTreeView selectedTreeView)
        {
           
            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.CopySandboxLocation, 
                Header = ScmTANContributions_WinExplorerResources.SANDBOX_COPY_SANDBOX_LOCATION_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateCopySandboxLocationCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.ZZ_ACTION_ITEMS,
                Relevance = 80
            };
        }

        /// <summary>
        /// Set-current item, placed in SCOPED_CmdGroup_FIRST at relevance 80 and shown with the
        /// current-sandbox icon.
        /// </summary>
        private static ContributedMenuItem CreateSetCurrentMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.SetCurrentSandbox, 
                Icon = SCMImageCollection.GetImage(SCMImageCollection.CURRENT_SANDBOX_ICON), 
                Header = ScmTANContributions_WinExplorerResources.SANDBOX_SET_CURRENT_MENU, 
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateSetSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.SCOPED_CmdGroup_FIRST,
                Relevance = 80
            };
        }

        /// <summary>
        /// Refresh item, in RIGHT_CLICK_SECOND at relevance 80.
        /// </summary>
        private static ContributedMenuItem CreateRefreshMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.RefreshSandbox, 
                Icon = SCMImageCollection.GetImage("refresh_co.gif"),
                Header = ScmTANContributions_WinExplorerResources.REFRESH_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateRefreshSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.RIGHT_CLICK_SECOND,
                Relevance = 80,
            };
        }

        /// <summary>
        /// Load-rule item, in RIGHT_CLICK_THIRD at relevance 90, the highest relevance of any item
        /// built here.
        /// </summary>
        private static ContributedMenuItem CreateGenerateLoadRuleMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.CreateLoadRule,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.GENERATE_LOAD_RULES_ICON),
                Header = ScmTANContributions_WinExplorerResources.CreateLoadRuleMenu,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateGenerateLoadRulesCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.RIGHT_CLICK_THIRD,
                Relevance = 90,
            };
        }


        /// <summary>
        /// Pending-changes item, sharing RIGHT_CLICK_SECOND with refresh but at the lower relevance
        /// of 75.
        /// </summary>
        private static ContributedMenuItem CreateShowPendingChangesMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = FilesystemWinExplorerCommands.ShowPendingChanges,
                Icon = SCMImageCollection.GetImage("change_obj.gif"),
                Header = ScmTANContributions_WinExplorerResources.SHOW_PENDING_CHANGES_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { FilesystemWinExplorerCommandHandlers.CreateShowPendingChangesCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.RIGHT_CLICK_SECOND,
                Relevance = 75
            };
        }
    }

}
