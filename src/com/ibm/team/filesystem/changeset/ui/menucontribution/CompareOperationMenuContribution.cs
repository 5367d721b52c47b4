/*
 * Builds the compare context-menu entries for selected workspaces, components, snapshots and
 * baselines. CreateMenuItems picks entries by selection size. One baseline gets two flat entries,
 * and one of the other element types gets a parent menu whose sub-items depend on its type. Two
 * elements of the same wrapper type get a compare-each-other entry, and any other count or mixed
 * pair adds nothing. Each entry is wired to a ChangeSetExplorerCommands command through a
 * CommandBinding whose handlers come from a CompareOperationHandler built over the shared view
 * provider. The command parameter is either the selected wrapper or an array holding the pair.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class CompareOperationMenuContribution : MenuContribution
    {
        /// <summary>
        /// View provider passed to every CompareOperationHandler this class creates, so all compare
        /// commands act on the same explorer.
        /// </summary>
        readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public CompareOperationMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        /// <summary>
        /// Returns a parent menu for a workspace, a snapshot, or a component that belongs to a
        /// workspace. Any other element, including a component whose WorkspaceWrapper is null, gets
        /// null so the caller adds nothing.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            if (element is WorkspaceWrapper || (element is ComponentWrapper && ((ComponentWrapper)element).WorkspaceWrapper != null) || element is SnapshotWrapper)
            {
                ContributedMenuItem compareMenu = new ContributedMenuItem
                {
                    Header = ChangeSetExplorerResources.CompareWith_Menu,
                    MenuGroup = MenuGroup.OPEN_GROUP,
                    Relevance = 9,
                    IsEnabled = true
                };
                AutomationProperties.SetAutomationId(compareMenu, "RtcNetCSE_CompareWithMenu");

                // The parent carries no command of its own; its sub-items, which depend on the
                // element's type, do the work.
                AddComponentWorkspaceSnapshotSubMenus(compareMenu, element);

                return compareMenu;

            }
            return null;
        }

        /// <summary>
        /// Adds zero, one or two items to result. Nothing is added for an empty selection, for
        /// three or more elements, or for two elements of different types.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.Count == 1)
            {
                // A single baseline skips CreateMenuItem and gets two top-level entries instead of
                // one parent menu. Any other single element goes through CreateMenuItem, which may
                // return null.
                if (selection.SelectedElements[0] is BaselineWrapper)
                {
                    List<ContributedMenuItem> menuItems = GetSubMenusToBaseline(selection.SelectedElements[0] as BaselineWrapper);
                    foreach (ContributedMenuItem menuItem in menuItems)
                    {
                        result.Add(menuItem);
                    }
                }
                else
                {
                    ContributedMenuItem item = CreateMenuItem(selection.SelectedElements[0]);
                    if (item != null)
                    {
                        result.Add(item);
                    }
                }
                // Returning here keeps a single-element selection from reaching the two-element
                // checks below.
                return;
            }
            else if (selection.Count != 2)
            {
                return;
            }

            // Two workspaces share one parent menu that holds a single compare-each-other child.
            if (selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                ContributedMenuItem item = new ContributedMenuItem
                {
                    Header = ChangeSetExplorerResources.CompareWith_Menu,
                    MenuGroup = MenuGroup.OPEN_GROUP,
                    Relevance = 9
                };
                AutomationProperties.SetAutomationId(item, "RtcNetCSE_CompareWithOtherWSMenu");
                AddCompare2WorksapceMenu(item, selection);
                result.Add(item);
                return;
            }
            else if (selection.AreAllOfType(typeof(BaselineWrapper)))
            {
                // Baselines get one flat Compare entry rather than a parent menu. A null result
                // adds nothing.
                ContributedMenuItem item = AddCompare2Baselines(selection);
                if (item != null)
                {
                    result.Add(item);
                    return;
                }
            }
            else if (selection.AreAllOfType(typeof(SnapshotWrapper)))
            {
                // Two snapshots follow the same parent-plus-child shape as two workspaces, but use
                // the Compare2Snapshots command.
                ContributedMenuItem item = new ContributedMenuItem
                {
                    Header = ChangeSetExplorerResources.CompareWith_Menu,
                    MenuGroup = MenuGroup.OPEN_GROUP,
                    Relevance = 9
                };
                AutomationProperties.SetAutomationId(item, "RtcNetCSE_CompareWithOtherSnapshotMenu");
                AddCompare2SnapshotsMenu(item, selection);
                result.Add(item);
            }
        }

        /// <summary>
        /// Builds the two entries for one baseline: compare with another baseline, then compare
        /// with the previous baseline. Each has its own handler and binding, and both take the
        /// wrapper as their parameter.
        /// </summary>
        private List<ContributedMenuItem> GetSubMenusToBaseline(BaselineWrapper wrapper)
        {
            List<ContributedMenuItem> subMenus = new List<ContributedMenuItem>();
            // A fresh handler and binding for each entry keep the two commands' bindings separate.
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted, handler.CmdCanExecute);
            ContributedMenuItem item = new ContributedMenuItem
            {
                Header = ChangeSetExplorerResources.CompareBaselineWithBaseline_Menu,
                MenuGroup = MenuGroup.CHANGE_GROUP,
                Relevance = 8,
                Command = ChangeSetExplorerCommands.CompareWithBaseline,
                CommandBindings = { binding },
                CommandParameter = wrapper,
                IsEnabled = true,
                Icon = SCMImageCollection.GetImage("chg_explorer.gif")
            };
            AutomationProperties.SetAutomationId(item, "RtcNetCSE_CompareBaselineWithBaselineMenu");

            subMenus.Add(item);

            // If DescribingDTO is not a BaselineDTO, the as cast gives null, the Id check is
            // skipped, and the previous-baseline entry stays enabled.
            BaselineDTO baseline = wrapper.DescribingDTO as BaselineDTO;

            handler = new CompareOperationHandler(changeSetExplorerPackage);
            binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithPreviousBaseline, handler.CmdExecuted, handler.CmdCanExecute);
            item = new ContributedMenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithPrevious_Menu,
                MenuGroup = MenuGroup.CHANGE_GROUP,
                Relevance = 6,
                Command = ChangeSetExplorerCommands.CompareWithPreviousBaseline,
                CommandBindings = { binding },
                CommandParameter = wrapper,
                IsEnabled = true
            };
            if (baseline != null)
            {
                // A baseline whose Id equals 1 has its previous-baseline entry disabled; for
                // example, Id 1 gives IsEnabled false, while Id 2 leaves it true.
                if (baseline.Id.Equals(1))
                {
                    item.IsEnabled = false;
                }
            }
            AutomationProperties.SetAutomationId(item, "RtcNetCSE_CompareWithPreviousBaselineMenu");
            subMenus.Add(item);

            return subMenus;
        }

        /// <summary>
        /// Fills parent with the type-specific items first, then always appends the
        /// workspace/stream comparison last. For example, a component gets current baseline,
        /// baseline, then workspace/stream, while a workspace or snapshot gets snapshot, then
        /// workspace/stream.
        /// </summary>
        private void AddComponentWorkspaceSnapshotSubMenus(MenuItem parent,
            object element)
        {
            // One handler serves every sub-item added in this call and is passed into the static
            // helpers. This binding is used only by the final workspace/stream item.
            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithRepositoryOrStream, handler.CmdExecuted, handler.CmdCanExecute);

            if (element is ComponentWrapper)
            {
                AddCompareWithBaseline(parent, element, handler);
            }
            if (element is WorkspaceWrapper || element is SnapshotWrapper)
            {
                AddCompareWithSnapshotSubMenu(parent, element, handler);

            }



            MenuItem menuItem = new MenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithWorkspaceStream_Menu,
                Command = ChangeSetExplorerCommands.CompareWithRepositoryOrStream,
                CommandParameter = element,

            };
            // The binding sits on the item itself, so the routed command finds this handler when
            // raised from this menu item.
            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithWorkspaceStreamMenu");

            parent.Items.Add(menuItem);
        }



        /// <summary>
        /// Adds one snapshot-comparison item bound to the caller's handler, with the element as its
        /// parameter.
        /// </summary>
        private static void AddCompareWithSnapshotSubMenu(MenuItem parent,
            object element, CompareOperationHandler handler)
        {
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithSnapshot, handler.CmdExecuted, handler.CmdCanExecute);
             MenuItem menuItem = new MenuItem
            {
               Header = ChangeSetExplorerResources.CompareWithSnapshot_Menu,
               Command = ChangeSetExplorerCommands.CompareWithSnapshot,
               CommandParameter = element
            };

            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithSnapshotMenu");

            parent.Items.Add(menuItem);
        }


        /// <summary>
        /// Adds two component items, current baseline then baseline, each with its own binding on
        /// the shared handler and the element as its parameter.
        /// </summary>
        private static void AddCompareWithBaseline(MenuItem parent, object element,
            CompareOperationHandler handler)
        {

           CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithCurrentBaseline, handler.CmdExecuted, handler.CmdCanExecute);
            MenuItem menuItem = new MenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithCurrentBaseline_Menu,
                Command = ChangeSetExplorerCommands.CompareWithCurrentBaseline,
                CommandParameter = element,

            };
            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithCurrentBaselineMenu");
            parent.Items.Add(menuItem);

            binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted, handler.CmdCanExecute);
             menuItem = new MenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithBaseline_Menu,
                Command = ChangeSetExplorerCommands.CompareWithBaseline,
                CommandParameter = element,
            };
            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithBaselineMenu");
            parent.Items.Add(menuItem);
        }

        /// <summary>
        /// Adds a compare-each-other item whose parameter holds the two workspaces in selection
        /// order. If either element is not a WorkspaceWrapper, nothing is added, and the caller
        /// still adds the parent, which is then empty.
        /// </summary>
        private void AddCompare2WorksapceMenu(MenuItem parent,
            Selection selection)
        {
            WorkspaceWrapper left = selection.SelectedElements[0] as WorkspaceWrapper;
            WorkspaceWrapper right = selection.SelectedElements[1] as WorkspaceWrapper;
            if (left == null || right == null)
            {
                return;
            }

            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithRepositoryOrStream, handler.CmdExecuted, handler.CmdCanExecute);
            // The workspace pair reuses the CompareWithRepositoryOrStream command used for one
            // element; here the parameter is an array rather than a single wrapper.
            MenuItem menuItem = new MenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithEachOther_Menu,
                Command = ChangeSetExplorerCommands.CompareWithRepositoryOrStream,
                CommandParameter = new WorkspaceWrapper[] { left, right }

            };
            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithEachOtherWSMenu");

            parent.Items.Add(menuItem);
        }


        /// <summary>
        /// Same shape as the workspace pair, but with snapshots and the Compare2Snapshots command.
        /// The parameter is both snapshots in selection order, and a failed cast leaves the parent
        /// empty.
        /// </summary>
        private void AddCompare2SnapshotsMenu(MenuItem parent,
           Selection selection)
        {
           SnapshotWrapper left = selection.SelectedElements[0] as SnapshotWrapper;
           SnapshotWrapper right = selection.SelectedElements[1] as SnapshotWrapper;
            if (left == null || right == null)
            {
                return;
            }

            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.Compare2Snapshots, handler.CmdExecuted, handler.CmdCanExecute);
            MenuItem menuItem = new MenuItem
            {
                Header = ChangeSetExplorerResources.CompareWithEachOther_Menu,
                Command = ChangeSetExplorerCommands.Compare2Snapshots,
                CommandParameter = new SnapshotWrapper[] { left, right }

            };
            menuItem.CommandBindings.Add(binding);
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_CompareWithEachOtherSnapshotMenu");

            parent.Items.Add(menuItem);
        }

        /// <summary>
        /// Returns a flat Compare item, or null when either element is not a BaselineWrapper. It
        /// uses the same CompareWithBaseline command as the single-baseline entry, except that the
        /// parameter is a two-element array in selection order instead of one wrapper.
        /// </summary>
        private ContributedMenuItem AddCompare2Baselines(Selection selection)
        {
            BaselineWrapper left = selection.SelectedElements[0] as BaselineWrapper;
            BaselineWrapper right = selection.SelectedElements[1] as BaselineWrapper;
            if (left == null || right == null)
            {
                return null;
            }

            CompareOperationHandler handler = new CompareOperationHandler(changeSetExplorerPackage);
            CommandBinding binding = new CommandBinding(ChangeSetExplorerCommands.CompareWithBaseline, handler.CmdExecuted, handler.CmdCanExecute);
            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Header = ChangeSetExplorerResources.Compare_Menu,
                Command = ChangeSetExplorerCommands.CompareWithBaseline,
                CommandParameter = new BaselineWrapper[] { left, right },
                CommandBindings = { binding }
            };
            AutomationProperties.SetAutomationId(menuItem, "RtcNetCSE_Compare2BaselinesMenu");

            return menuItem;
        }
    }
}
