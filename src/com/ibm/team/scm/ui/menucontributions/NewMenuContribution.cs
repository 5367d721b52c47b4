/*
 * Builds a New submenu for a single selected workspace or stream wrapper. The submenu gets the
 * snapshot item from NewSnapshotsMenuContribution when that returns one, and outside the history
 * view it also gets creation items chosen by the wrapper's kind: a new repository workspace for a
 * stream, or a new stream and a new component otherwise. The command parameter of those creation
 * items depends on the view the wrapper is shown in, as chosen by GetCommandParameter.
 */
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common.wrappers;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.menucontributions
{
    public class NewMenuContribution : MenuContribution
    {
        /// <summary>
        /// Handed to a new NewSnapshotsMenuContribution on each menu build.
        /// </summary>
        private readonly JazzSccProvider searchViewProvider;

        public NewMenuContribution(JazzSccProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Nothing is contributed for a null selection or for any count other than one element.
            if (selection == null || selection.SelectedElements.Length != 1)
            {
                return;
            }
            // The as cast yields null for any other element type, so only workspace wrappers get
            // the submenu.
            WorkspaceWrapper selectedWrapper = selection.SelectedElements[0] as WorkspaceWrapper;
            if (selectedWrapper == null)
            {
                return;
            }
            ContributedMenuItem newMenuItem = new ContributedMenuItem()
            {
                Header = ScmUIResources.NEW_MENU,
                MenuGroup = MenuGroup.SECONDARY_OBJECTS,
                Relevance = GroupRelevance.NEW,
                IsEnabled = true
            };

            NewSnapshotsMenuContribution newItem = new NewSnapshotsMenuContribution(searchViewProvider);
            ContributedMenuItem menuItem = newItem.CreateMenuItem(selection);
            if (menuItem != null)
            {
                newMenuItem.Items.Add(menuItem);
            }
           // The parent item is added even when it has no children, as happens in the history view
           // if the snapshot contribution returns null.
           result.Add(newMenuItem);

            if (WrapperViewContext.HISTORY_VIEW.Equals(selectedWrapper.ViewHint))
            {
                return;
            }
            // ParentView becomes null here when it is not a CustomTreeView; that null only matters
            // in the simple model view, where it would become the command parameter.
            CreateAdditonalContextMenu(selectedWrapper, selection.ParentView as CustomTreeView, newMenuItem);
        }

        //Create additional context menu for Workspace items like Workspace and
        //Streams
        private void CreateAdditonalContextMenu(WorkspaceWrapper selectedWrapper, CustomTreeView selectedTreeView, ContributedMenuItem newMenuItem)
        {
            object commandParameter = GetCommandParameter(selectedTreeView, selectedWrapper);

            // A stream gets only the repository workspace item; a non-stream wrapper gets the
            // stream and component items instead.
            if (selectedWrapper.IsStream)
            {
                ContributedMenuItem newSandboxWorkspaceItem = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewRepositoryWorkspace,
                    Header = ScmUIResources.NEW_REPOSITORY_WORKSPACE_MENU,
                    CommandParameter = commandParameter,
                    Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif")
                };
#pragma warning disable 612
                               newSandboxWorkspaceItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewWorkspaceCommandBinding());
#pragma warning restore 612
               newSandboxWorkspaceItem.MenuGroup = MenuGroup.SECONDARY_OBJECTS;
                newSandboxWorkspaceItem.Relevance = GroupRelevance.NEW + 1;
                newMenuItem.Items.Add(newSandboxWorkspaceItem);               
            }
            else
            {                
                ContributedMenuItem newStreamMenuItem = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewStream,
                    CommandParameter = commandParameter,
                    Header = ScmUIResources.NEW_STREAM_MENU,
                    Icon = SCMImageCollection.GetImage("new_strm_pal16.gif"),
                    MenuGroup = MenuGroup.SECONDARY_OBJECTS,
                    Relevance = GroupRelevance.NEW + 2
                };
#pragma warning disable 612
                newStreamMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewStreamCommandBinding());
#pragma warning restore 612

                newMenuItem.Items.Add(newStreamMenuItem);

                // The component item takes NEW + 1 and the stream item above took NEW + 2, so
                // their relative order within the group comes from these offsets.
                ContributedMenuItem newComponentMenuItem = new ContributedMenuItem()
                {
                    Command = SCMUILibraryCommands.NewComponent,
                    CommandParameter = commandParameter,
                    Header = ScmUIResources.NEW_COMPONENT_MENU,
                    Icon = SCMImageCollection.GetImage("create_compont.gif"),
                    SnapsToDevicePixels = true,
                    MenuGroup = MenuGroup.SECONDARY_OBJECTS,
                    Relevance = GroupRelevance.NEW + 1
                };
#pragma warning disable 612
                newComponentMenuItem.CommandBindings.Add(SCMUILibraryCommandHandlers.CreateNewComponentCommandBinding());
#pragma warning restore 612

                newMenuItem.Items.Add(newComponentMenuItem);

            }

        }

        private object GetCommandParameter(CustomTreeView selectedTreeView, WorkspaceWrapper selectedWrapper)
        {
            object commandParameter = null;
            // In the simple model view the commands receive the tree view; in every other view
            // they receive the wrapper itself.
            if (WrapperViewContext.SIMPLE_MODEL_VIEW.Equals(selectedWrapper.ViewHint))
            {
                commandParameter = selectedTreeView;
            }
            else
            {
                commandParameter = selectedWrapper;
            }
            return commandParameter;
        }
    }
}
