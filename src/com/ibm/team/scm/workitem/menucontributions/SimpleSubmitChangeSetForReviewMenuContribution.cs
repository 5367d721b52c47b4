/*
 * Offers a Submit For Review context-menu item for change sets. CreateMenuItems keeps only the
 * selected change sets whose view hint is the SCM view and whose context hint is not a
 * completed-by table row. If any remain, it passes them with the parent view to a
 * SubmitChangeSetForReviewHandler, and the item uses that handler's command and binding.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Contextual menus on ChangeSets in any explorer view.
    /// 
    /// Menu 1 : Submit For Review
    /// </summary>
    public class SimpleSubmitChangeSetForReviewMenuContribution : MenuContribution
    {
        #region MenuContributions

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            List<ChangeSetWrapper> parents = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // Change sets that fail the hint tests are dropped one by one rather than cancelling
            // the menu. For example, three selected change sets of which one is a completed-by row
            // give a handler with two.
            foreach (ChangeSetWrapper wrapper in selection.SelectedElements)
            {
                if (wrapper.ViewHint != null
                && wrapper.ViewHint.HasValue
                && wrapper.ViewHint.Value == WrapperViewContext.SCM_VIEW)
                {
                    if (wrapper.ContextHint.HasValue && (wrapper.ContextHint.Value == WrapperContext.COMPLETED_BY_TABLE_ROW))
                    {
                        continue;
                    }

                    parents.Add(wrapper);
                }
            }

            if (parents.Count == 0)
            {
                return;
            }

            // Create the menu item
            ContributedMenuItem item = new ContributedMenuItem
            {
                Header = FilesystemUIResourceUtil.SubmitForReviewCommand_Menu,
                MenuGroup = MenuGroup.REPO_WORKSPACE_INCOMING_CHANGES,
                Relevance = 8
            };
            // Unlike the other change-set contributions, this one does not require the parent view
            // to be a pending-changes control or to be non-null.
            SubmitChangeSetForReviewHandler handler = new SubmitChangeSetForReviewHandler(selection.ParentView, parents);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            result.Add(item);
        }
        #endregion MenuContributions
    }
}
