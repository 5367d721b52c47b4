/*
 * Offers one comment-editing item for a selection of change sets that all come from the same
 * repository. A single incoming change set gets an in-place edit handler for just that change set;
 * any other selection gets a handler that receives the whole list. The chosen handler's command
 * and binding are copied onto the item. The item's group, icon and relevance are the same either
 * way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class EditChangeSetCommentMenuContribution : MenuContribution
    {
        public EditChangeSetCommentMenuContribution()
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements == null || selection.SelectedElements.Length == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            // In-place editing needs exactly one selected change set whose view hint is incoming.
            // For example, one outgoing change set or two incoming ones fall back to the general
            // handler.
            bool isInPlaceEditSupported = false;
            if (selection.Count == 1)
            {
                ChangeSetWrapper sampleChangeSet = (ChangeSetWrapper)selection.SelectedElements[0];
                if (sampleChangeSet.ViewHint != null && sampleChangeSet.ViewHint == WrapperViewContext.INCOMING)
                {
                    isInPlaceEditSupported = true;
                }
            }

            // The first element's repository URL is the reference. One change set from another
            // repository removes the item entirely rather than narrowing the list.
            ChangeSetWrapper sampleChangeSet1 = (ChangeSetWrapper)selection.SelectedElements[0];
            String repoURL = sampleChangeSet1.RepositoryURL;
        

            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>(selection.Count);
            foreach (ChangeSetWrapper changeSet in selection.SelectedElements)
            {
                if (repoURL != changeSet.RepositoryURL)
                {
                    return;
                }

                changeSets.Add(changeSet);
            }

            if (changeSets.Count == 0)
            {
                return;
            }

            ContributedMenuItem editCommentCommand;
            editCommentCommand = new ContributedMenuItem();
            editCommentCommand.MenuGroup = MenuGroup.MENU_GROUP_RESOLUTION;
            editCommentCommand.Icon = SCMImageCollection.GetImage(SCMImageCollection.CHECKIN_COMMENT_OVR);
            editCommentCommand.Relevance = 7;

            // Header, handler type and handler arguments all switch together: the in-place handler
            // gets only changeSets[0], and the general one gets the full list.
            if (isInPlaceEditSupported)
            {
                editCommentCommand.Header = FilesystemUILibraryResources.EditCommentInPlace_Menu;
                EditInPlaceChangeSetCommentHandler EditInPlaceChangeSetCommentHandler =
                    new EditInPlaceChangeSetCommentHandler(selection.ParentView, repoURL, changeSets[0]);
            
                editCommentCommand.Command = EditInPlaceChangeSetCommentHandler.Command;
                editCommentCommand.CommandBindings.Add(EditInPlaceChangeSetCommentHandler.Binding);
            }
            else
            {
                editCommentCommand.Header = FilesystemUILibraryResources.EditComment_Menu;
                EditChangeSetCommentHandler EditChangeSetCommentHandler =
                    new EditChangeSetCommentHandler(selection.ParentView, repoURL, changeSets);
            
                editCommentCommand.Command = EditChangeSetCommentHandler.Command;
                editCommentCommand.CommandBindings.Add(EditChangeSetCommentHandler.Binding);
            }
            AutomationProperties.SetAutomationId(editCommentCommand, "RtcNetFS_EditChangeSetCommentMenu");

            result.Add(editCommentCommand);
        }
    }
}
