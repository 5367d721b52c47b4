/*
 * Offers one context-menu item for checking in unresolved files and associating a work item with
 * them. CreateMenuItems adds the item only when every selected element is a FileItemWrapper marked
 * as an unresolved-file match and the selection comes from a pending-changes control. It then
 * hands the files and that control to a CheckInAndAssociateWorkItemHandler in file mode, and the
 * item takes that handler's command and binding.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.workitem.util;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.contributionloader;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// This contribution will create Contextual menus on "Unresolved files" of Pending Changes explorer.
    /// 
    /// Menu 1 : Check in And Associate Work Item ...
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution : MenuContributionExtension
    {
        /// <summary>
        /// The base class receives FileItemWrapper as the element type this extension is built for.
        /// </summary>
        public CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution() : base(typeof(FileItemWrapper))
        {
        }

        #region MenuContributions

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(FileItemWrapper)))
            {
                return;
            }

            AbstractPendingChangesControl parentView = selection.ParentView as AbstractPendingChangesControl;
            if (parentView == null)
            {
                return;
            }

            List<FileItemWrapper> files = new List<FileItemWrapper>(selection.SelectedElements.Length);
            // The cast here relies on the AreAllOfType check above. A single element without the
            // unresolved-file hint cancels the whole menu instead of being skipped, so a mix of
            // three unresolved files and one other file gets no item.
            foreach (FileItemWrapper wrapper in selection.SelectedElements)
            {
                if (!wrapper.ContextHint.HasValue || wrapper.ContextHint.Value != WrapperContext.UNRESOLVED_FILE_MATCH)
                {
                    return;
                }
                files.Add(wrapper);
            }

            // Catches an empty selection, which would otherwise produce an item with no files.
            if (files.Count == 0)
            {
                return;
            }

            // Create "Check in And Associate Work Item" menu item
            ContributedMenuItem item = new ContributedMenuItem
            {
                Header = FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu,
                MenuGroup = MenuGroup.REPO_WORKSPACE_PENDING_CHANGES,
                Relevance = 5
            };
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(parentView, CheckInAndAssociateWorkItemHandler.NodeType.FILE, files);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            result.Add(item);
        }
        #endregion MenuContributions
    }
}
