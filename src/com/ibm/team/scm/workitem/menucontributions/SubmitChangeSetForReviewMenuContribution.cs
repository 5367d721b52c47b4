/*
 * Offers a single submit-for-review menu item for selections made up only of change sets.
 * CreateMenuItems filters the selection, then hands the kept wrappers and the selection's parent
 * view to a SubmitChangeSetForReviewHandler, whose command and binding become the item's.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.contributionloader;

namespace com.ibm.team.scm.workitem.menucontributions
{
    public class SubmitChangeSetForReviewMenuContribution : MenuContributionExtension
    {
        public SubmitChangeSetForReviewMenuContribution()
            : base(typeof(ChangeSetWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A selection mixing change sets with other element types gets no item at all.
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);

            foreach (ChangeSetWrapper csWrapper in selection.SelectedElements)
            {
                WrapperViewContext? viewHint = csWrapper.ViewHint;
                // A change set is kept when its view hint is PENDING_CHANGES and its context hint
                // is not OPEN_FOR_REVIEW; a null context hint also qualifies, so pending change
                // sets not yet open for review pass.
                if (viewHint == WrapperViewContext.PENDING_CHANGES && viewHint != null)
                {
                    WrapperContext? wrapperContext = csWrapper.ContextHint;
                    if (!(wrapperContext == WrapperContext.OPEN_FOR_REVIEW) || wrapperContext == null)
                    {
                        changeSetWrappers.Add(csWrapper);
                    }
                }
            }

            // No item is offered when every selected change set was filtered out.
            if (changeSetWrappers.Count == 0)
            {
                return;
            }
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = FilesystemUIResourceUtil.SubmitForReviewCommand_Menu;
            menuItem.MenuGroup = MenuGroup.WORKITEM_MANAGEMENT;
            menuItem.Relevance = 8;
            SubmitChangeSetForReviewHandler submitChangeSetForReviewhandler = new SubmitChangeSetForReviewHandler(selection.ParentView, changeSetWrappers);
            menuItem.Command = submitChangeSetForReviewhandler.Command;
            // Attaching the handler's binding to the item lets the routed command it exposes be
            // handled at the item.
            menuItem.CommandBindings.Add(submitChangeSetForReviewhandler.Binding);
            result.Add(menuItem);
        }
    }
}
