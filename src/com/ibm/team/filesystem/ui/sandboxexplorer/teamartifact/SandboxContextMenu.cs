/*
 * Builds the context menu for sandbox entries in a sandbox history tree. ExportSandboxContextMenu
 * gathers the SandboxWorkingCopy handles behind the selected tree items and passes them, wrapped
 * in a Selection, to ContextMenuHelper to fill a new menu. CreateMenuItems is this class's own
 * contribution and acts only when every selected element is a SandboxWorkingCopy. Remove is
 * offered for any such selection, the remaining entries only for a single sandbox, and open
 * solution and load rules only when that sandbox is the current one. Each entry passes the tree
 * view as its command parameter and brings the command binding that handles it.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.ui;

    public class SandboxContextMenu : MenuContribution
    {
        static public void ExportSandboxContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            List<object> selectedItems = selectedTreeView.GetSelectedItems();
            // Items that are not TreeItems, or whose Handle is not a SandboxWorkingCopy, are
            // skipped, so this list can be shorter than the selection or empty.
            List<SandboxWorkingCopy> sandboxes = new List<SandboxWorkingCopy>(selectedItems.Count);
            foreach (object selected in selectedItems)
            {
                if (selected is TreeItem)
                {
                    TreeItem selectedItem = selected as TreeItem;
                    SandboxWorkingCopy sandbox = selectedItem.Handle as SandboxWorkingCopy;
                    if (sandbox != null)
                    {
                        sandboxes.Add(sandbox);
                    }
                }
            }

            {
		        // A new menu is made for each request and opened at once; its items are
		        // contributed on the next step.
		        ContextMenu contextMenu = new ContextMenu();
		        contextMenu.IsOpen = true; ;
		        contextMenu.IsEnabled = true;
		        
		        // Set the commands for the selected items
		        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, sandboxes), contextMenu);
		        // Marking the event handled stops its further routing to ordinary handlers.
		        e.Handled = true;
            }
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Contributes only when the view is a CustomTreeView and all selected elements are
            // SandboxWorkingCopy; otherwise result is left unchanged.
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(SandboxWorkingCopy)))
            {
                CreateSandboxContextMenu(selection.ParentView as CustomTreeView, (selection.SelectedElements as SandboxWorkingCopy[]), result);
            }
        }
        
        private void CreateSandboxContextMenu(CustomTreeView selectedTreeView, ICollection<SandboxWorkingCopy> sandboxes, ICollection<ContributedMenuItem> result)
        {
            // Remove is added first and for any number of selected sandboxes.
            ContributedMenuItem deleteSandboxMenuItem = CreateDeleteSandboxMenuItem(selectedTreeView);
            result.Add(deleteSandboxMenuItem);

            // A count of zero also ends here, leaving Remove as the only entry.
            if (sandboxes.Count != 1)
            {
                return;     // more than one sandbox selected
            }

            // The checks below read the tree view's SelectedItem rather than the sandboxes
            // collection, and its DisplayName serves as the sandbox path for the current-sandbox
            // tests.
            TreeItem selectedItem = (TreeItem) selectedTreeView.SelectedItem;
            string sandboxPath = string.Empty;
            SandboxWorkingCopy sandboxWorkingCopy;
            if (selectedItem.Handle is SandboxWorkingCopy )
            {
               sandboxWorkingCopy = selectedItem.Handle as SandboxWorkingCopy;
               sandboxPath = sandboxWorkingCopy.DisplayName;
            }
            else
            {
                return;   // no sandbox selected
            }

            bool offerSetCurrentCommand = false;
            // Set Current is also offered for the current sandbox when it sits under a history
            // group whose Type is not Current, e.g. the current path listed among earlier
            // sandboxes. A null parent, or one that is not a SandboxHistoryTreeItem, leaves the
            // flag false.
            if (selectedItem.Parent != null)
            {
                SandboxHistoryTreeItem histParent = selectedItem.Parent as SandboxHistoryTreeItem;
                if (histParent != null && histParent.Type != SandboxHistoryTreeItemType.Current)
            	{
                    offerSetCurrentCommand = true;
            	}
            }

            // Entries are added in this order: remove, set current, explore, open solution, copy
            // location, open in Windows Explorer, load rules; each one also carries its own
            // MenuGroup and Relevance.
            if (!SandboxUtil.IsCurrentSandbox(sandboxPath) || offerSetCurrentCommand)
            {
                ContributedMenuItem setCurrentMenuItem = CreateSetCurrentMenuItem(selectedTreeView);
                result.Add(setCurrentMenuItem);
            }
            ContributedMenuItem exploreMenuItem = CreateExploreMenuItem(selectedTreeView);
            result.Add(exploreMenuItem); 
            if (SandboxUtil.IsCurrentSandbox(sandboxPath)) //offering this only to current sandbox
            {
                ContributedMenuItem openSolutionMenuItem = CreateOpenSolutionMenuItem(selectedTreeView);
                result.Add(openSolutionMenuItem);
            }

            ContributedMenuItem copySandboxMenuItem = CreateCopySandboxMenuItem(selectedTreeView);
            result.Add(copySandboxMenuItem); 
            ContributedMenuItem openInWindowsExplorerMenuItem = CreateOpenInWindowsExplorerMenuItem(selectedTreeView);
            result.Add(openInWindowsExplorerMenuItem);

            if (SandboxUtil.IsCurrentSandbox(sandboxPath)) //offering this only to current sandbox
            {
                ContributedMenuItem loadRuleMenuItem = CreateLoadRuleMenuItem(selectedTreeView);
                result.Add(loadRuleMenuItem);
            }
        }

        /// <summary>
        /// Each Create method returns a new ContributedMenuItem whose CommandBindings entry, built
        /// by SandboxHistoryCommandHandlers for this tree view, supplies the handler for its
        /// command.
        /// </summary>
        private ContributedMenuItem CreateDeleteSandboxMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.RemoveSandbox,
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.REMOVE_MENU,
                Icon = SCMImageCollection.GetImage("remove_co.gif"),
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateRemoveSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.VERSION_CONTROL,
                Relevance = 85
            };
        }

        private ContributedMenuItem CreateOpenInWindowsExplorerMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.OpenInWindowsExplorer,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_IN_EXPLORER_ICON),
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.SANDBOX_OPEN_IN_WIN_EXPLORER_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateOpenInWindowsExplorerCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 85
            };
        }

        /// <summary>
        /// The copy-location entry is the only one here without an icon.
        /// </summary>
        static private ContributedMenuItem CreateCopySandboxMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.CopySandboxLocation,
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.SANDBOX_COPY_SANDBOX_LOCATION_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateCopySandboxLocationCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.COPY,
                Relevance = 80
            };
        }

        static private ContributedMenuItem CreateSetCurrentMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommonCommands.SetCurrentSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.CURRENT_SANDBOX_ICON),
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.SANDBOX_SET_CURRENT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateSetSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.NEW_ACTIVITIES,
                Relevance = 80
            };
        }

        /// <summary>
        /// Explore, open solution and load rules use SandboxHistoryCommands, while the other
        /// entries use SandboxHistoryCommonCommands.
        /// </summary>
        static private ContributedMenuItem CreateExploreMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.ExploreCurrentSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.EXPLORE_SANDBOX_ICON),
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.SANDBOX_EXPLORE_CURRENT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateExploreSandboxCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN,
                Relevance = 100
            };
        }

        static private ContributedMenuItem CreateOpenSolutionMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.OpenSolutionOrProjectInSandbox,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.OPEN_SANDBOX_PROJECT_ICON),
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.OPEN_SOLUTION_PROJECT_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateOpenSolutionOrProjectCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.OPEN_WITH,
                Relevance = 100
            };
        }

        static private ContributedMenuItem CreateLoadRuleMenuItem(CustomTreeView selectedTreeView)
        {
            return new ContributedMenuItem
            {
                Command = SandboxHistoryCommands.CreateLoadRule,
                Icon = SCMImageCollection.GetImage(SCMImageCollection.GENERATE_LOAD_RULES_ICON),
                Header = com.ibm.team.filesystem.ui.sandboxexplorer.resources.SandboxExplorerResources.CREATE_LOAD_RULE_MENU,
                CommandParameter = selectedTreeView,
                CommandBindings = { SandboxHistoryCommandHandlers.CreateLoadRuleCommandBinding(selectedTreeView) },
                MenuGroup = MenuGroup.SANDBOX,
                Relevance = 85
            };
        }
    }
}
