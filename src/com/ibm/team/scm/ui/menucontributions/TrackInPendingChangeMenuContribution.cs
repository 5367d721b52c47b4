/*
 * Contributes one "track in pending changes" menu item. The item is added only when exactly one
 * element is selected, that element is a WorkspaceWrapper, and the wrapper's view hint is not
 * LIST. The item's command is bound through a handler created for that one workspace.
 */
namespace com.ibm.team.scm.ui.menucontributions
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.handlers;
    using System.Windows.Controls;
    public class TrackInPendingChangeMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            ContributedMenuItem contributedMenuItem = CreateTrackInPcMenuItem(selection);
            if (contributedMenuItem != null)
                result.Add(contributedMenuItem);
        }

        public ContributedMenuItem CreateTrackInPcMenuItem(Selection selection)
        {
            // A selection of zero or several elements returns null, so CreateMenuItems adds
            // nothing.
            if (selection.SelectedElements.Length != 1)
                return null;
            object obj = selection.SelectedElements[0];
            ContributedMenuItem result = null;
            if (obj is WorkspaceWrapper)
            {
                WorkspaceWrapper workspaceWrapper = obj as WorkspaceWrapper;
                if (workspaceWrapper.ViewHint == com.ibm.team.foundation.core.wrappers.WrapperViewContext.LIST)
                {
                    //not capable of doing this operation in the element that is not from explorer view
                    return null;
                }
                RoutedUICommand cmd = com.ibm.team.scm.ui.commands.SCMUILibraryCommands.TrackInPendingChanges;
                result = new ContributedMenuItem();
                result.Header = (resources.SCMUILibraryResources.TrackInPendingChanges);
                result.Icon = (SCMImageCollection.GetImage(SCMImageCollection.TRACK_PENDING_CHANGES_ICON));
                result.Command = cmd;
                // A new handler is built for each menu item with the parent view, the command and
                // this wrapper. Adding its Binding to the item's CommandBindings ties the command
                // to this workspace.
                TrackInPendingChangeCommandHandler cmdHandler = new TrackInPendingChangeCommandHandler(selection.ParentView, cmd, workspaceWrapper);
                result.CommandBindings.Add(cmdHandler.Binding);
                // Placed in the FIRST group with relevance 50.
                result.MenuGroup = MenuGroup.FIRST;
                result.Relevance = 50;
            }
            return result;
        }
    }
}
