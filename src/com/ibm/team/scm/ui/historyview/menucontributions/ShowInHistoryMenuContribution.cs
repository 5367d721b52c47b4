/*
 * Adds a "show in history" entry when the selection is exactly one change set whose ViewHint is
 * SCM_BASELINE. ShowInHistoryItemHandler builds the item itself and decides whether it is enabled,
 * which depends on the change set having a workspace id. Other selections add nothing.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class ShowInHistoryMenuContribution : MenuContribution
    {
        readonly private IHistoryViewPackage m_historyViewPackage;

        public ShowInHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            m_historyViewPackage = historyViewPackage;
        }

        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            if (selection.Count != 1)
            {
                return;
            }

            // The selection holds exactly one element at this point, so AreAllOfType is in effect
            // testing that single element.
            bool firstElementChecked = false;
            if (selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                firstElementChecked = true;
            }
            
            if (!firstElementChecked)
            {
                return;
            }

            // The null check after the cast guards the index access against an element that failed
            // the earlier type test.
            ChangeSetWrapper changeSetWrapper = selection.SelectedElements[0] as ChangeSetWrapper;
            if (changeSetWrapper == null) {
                return;
            }    

            // SCM_BASELINE is the only view context that gets the entry.
            if (changeSetWrapper.ViewHint != WrapperViewContext.SCM_BASELINE)
            {
                // do not show RTC Change History menu entry if the item is either staged (only in the history view) or
                // is shown in the merge editor (only in the component history editor)
                return;
            }

            // A new handler is created for each request, with the selection's parent view as its
            // owning control.
            ShowInHistoryItemHandler contributionItemHandler = new ShowInHistoryItemHandler(selection.ParentView, m_historyViewPackage, changeSetWrapper);
            result.Add(contributionItemHandler.ContributedMenuItem);
        }
    }
}
