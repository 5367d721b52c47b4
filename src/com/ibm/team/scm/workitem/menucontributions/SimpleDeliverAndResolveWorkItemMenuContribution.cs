/*
 * Offers a Deliver and Resolve Work Item context-menu item for change sets selected in a
 * pending-changes control. CreateMenuItems gives no item for other views or for the component
 * baseline-set table view. Otherwise it passes all selected change sets and the control to a
 * DeliverAndResolveWorkItemHandler, and the item uses that handler's command and binding.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Contextual menus on Incoming changesets in source control explorer.
    /// 
    /// Menu 1  :  Deliver and resolve Work Item ...
    /// </summary>
    public class SimpleDeliverAndResolveWorkItemMenuContribution : MenuContribution
    {
        #region MenuContributions
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            // The handler needs the pending-changes control itself, so any other parent view ends
            // here with no item.
            AbstractPendingChangesControl parentView = selection.ParentView as AbstractPendingChangesControl;
            if (parentView == null)
            {
                return;
            }

            List<ChangeSetWrapper> parents = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            foreach (ChangeSetWrapper wrapper in selection.SelectedElements)
            {
                parents.Add(wrapper);
            }

            if (parents.Count == 0)
            {
                return;
            }

            // Only the first selected change set's view hint is checked. If it marks the component
            // baseline-set table view, no item is offered, and the hints of the remaining change
            // sets are not looked at.
            if (parents[0].ViewHint != null
                && parents[0].ViewHint.HasValue
                && parents[0].ViewHint.Value == WrapperViewContext.COMPONENT_BASELINESET_TABLEVIEW)
            {
                return;
            }

            // Create the menu item
            ContributedMenuItem item = new ContributedMenuItem
            {
                Header = FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu,
                MenuGroup = MenuGroup.REPO_WORKSPACE_INCOMING_CHANGES,
                Relevance = 9
            };
            DeliverAndResolveWorkItemHandler handler = new DeliverAndResolveWorkItemHandler(parentView, parents);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            result.Add(item);
        }
        #endregion MenuContributions
    }
}
