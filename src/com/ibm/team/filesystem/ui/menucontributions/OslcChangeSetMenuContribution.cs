/*
 * Builds a Related Artifacts parent item for a selection of change sets and fills it with
 * sub-items for opening, associating and removing change requests. Each helper copies the selected
 * change sets into an array and wraps it in its own handler, together with a command taken from
 * the current pending-changes commands provider. The helper then copies that handler's command and
 * binding onto a new sub-item appended to the parent's Items. The parent item gets no command of
 * its own and acts only as a container. The open sub-item is left out for change sets from the
 * component change-set view.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.resources;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class OslcChangeSetMenuContribution : MenuContribution
    {

        /// <summary>
        /// Returns without an item unless every selected element is a change set. The first element
        /// alone decides whether the open sub-item is added.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            ChangeSetWrapper changeSet = selection.SelectedElements[0] as ChangeSetWrapper;

            ContributedMenuItem relatedArtifactsCommand;               
            relatedArtifactsCommand = new ContributedMenuItem();
            relatedArtifactsCommand.Header = FilesystemUILibraryResources.RelatedArtifacts_Menu;
            relatedArtifactsCommand.MenuGroup = MenuGroup.MENU_GROUP_RELATED;
            relatedArtifactsCommand.Relevance = 9;
            relatedArtifactsCommand.Icon = com.ibm.team.scm.ui.SCMImageCollection.GetImage(SCMImageCollection.RELATED_ARTIFACTS_OVR);
            relatedArtifactsCommand.IsEnabled = true;

            // Sub-items are appended in call order: open (relevance 101, when present), then
            // associate (100), then remove (99).
            if (changeSet.ViewHint != WrapperViewContext.COMPONENT_CHANGE_SETS)
            {
                AddOpenArtifactsSubMenus(relatedArtifactsCommand, selection);
            }
            
            AddRelatedArtifactSubMenus(relatedArtifactsCommand, selection);
            RemoveRelatedArtifactSubMenus(relatedArtifactsCommand, selection);
            result.Add(relatedArtifactsCommand);
        }

        /// <summary>
        /// Takes an ItemsControl so the parent menu item can receive the sub-item directly through
        /// Items. The handler gets every selected change set, not only the first.
        /// </summary>
        private static void AddOpenArtifactsSubMenus(System.Windows.Controls.ItemsControl item, Selection selection)
        {
            List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            foreach(ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
            {
                changeSetWrappers.Add(changeSetWrapper);
            }
             OpenChangeRequestHandler OpenChangeRequestHandler = new OpenChangeRequestHandler(selection.ParentView, changeSetWrappers.ToArray(), FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand);

             ContributedMenuItem openChangeRequestCommand;               
             openChangeRequestCommand = new ContributedMenuItem();
             openChangeRequestCommand.Header = FilesystemUILibraryResources.OpenChangeRequests_Menu;
             openChangeRequestCommand.MenuGroup = MenuGroup.MENU_GROUP_RELATED;
             openChangeRequestCommand.Relevance = 101;
             openChangeRequestCommand.IsEnabled = true;  
             openChangeRequestCommand.Command = OpenChangeRequestHandler.Command;
             openChangeRequestCommand.CommandBindings.Add(OpenChangeRequestHandler.Binding);
             item.Items.Add(openChangeRequestCommand);
        }

        /// <summary>
        /// Follows the same pattern as the open helper, with the associate command and a header
        /// from FilesystemUIResourceUtil rather than the library resources.
        /// </summary>
        private static void AddRelatedArtifactSubMenus(System.Windows.Controls.ItemsControl item, Selection selection)
        {
            List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            foreach (ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
            {
                changeSetWrappers.Add(changeSetWrapper);
            }

            AssociateChangeRequestHandler associateChangeRequestHandler = new AssociateChangeRequestHandler(selection.ParentView, changeSetWrappers.ToArray(), FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AssociateChangeRequestCommand);

            ContributedMenuItem associateChangeRequestCommand;
            associateChangeRequestCommand = new ContributedMenuItem();
            associateChangeRequestCommand.Header = FilesystemUIResourceUtil.AssociateChangeRequest_Menu;
            associateChangeRequestCommand.MenuGroup = MenuGroup.MENU_GROUP_RELATED;
            associateChangeRequestCommand.Relevance = 100;
            associateChangeRequestCommand.IsEnabled = true;
            associateChangeRequestCommand.Command = associateChangeRequestHandler.Command;
            associateChangeRequestCommand.CommandBindings.Add(associateChangeRequestHandler.Binding);
            item.Items.Add(associateChangeRequestCommand);
        }
        /// <summary>
        /// Follows the same pattern with the remove command. Because it runs after the associate
        /// helper, its sub-item follows that one in the parent's Items.
        /// </summary>
        private static void RemoveRelatedArtifactSubMenus(System.Windows.Controls.ItemsControl item, Selection selection)
        {
            List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            foreach (ChangeSetWrapper changeSetWrapper in selection.SelectedElements)
            {
                changeSetWrappers.Add(changeSetWrapper);
            }

            RemoveChangeRequestHandler RemoveChangeRequestHandler = new RemoveChangeRequestHandler(selection.ParentView, changeSetWrappers.ToArray(), FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand);
            
            ContributedMenuItem removeChangeRequestCommand;
            removeChangeRequestCommand = new ContributedMenuItem();
            removeChangeRequestCommand.Header = FilesystemUILibraryResources.RemoveChangeRequestsCmd;
            removeChangeRequestCommand.MenuGroup = MenuGroup.MENU_GROUP_RELATED;
            removeChangeRequestCommand.Relevance = 99;
            removeChangeRequestCommand.IsEnabled = true;
            removeChangeRequestCommand.Command = RemoveChangeRequestHandler.Command;
            removeChangeRequestCommand.CommandBindings.Add(RemoveChangeRequestHandler.Binding);
            item.Items.Add(removeChangeRequestCommand);
        }
    }
}
