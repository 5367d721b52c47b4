using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.workitem.ui.projectareaselection;
using com.ibm.team.process.common;
using com.ibm.team.scm.common.events;
using System.Windows.Automation;
using com.ibm.team.workitem.common.wrapper;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the Check-In and Associate Work Item contribution
    /// </summary>
    public class CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution : MenuContributionExtension
    {

        /// <summary>
        /// FileItemWrapper also appears outside Pending Changes, so the loop below filters on the
        /// context hint.
        /// </summary>
        public CheckInAndAssociateWorkItemPcUnresolvedFileNodeMenuContribution() :
            base(typeof(FileItemWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(FileItemWrapper)))
            {
                return;
            }

            // Only care about selections in Pending Changes
            AbstractPendingChangesControl pendingChangesView = selection.ParentView as AbstractPendingChangesControl;
            if (pendingChangesView == null)
            {
                return;
            }

            // convert selection items back from Object[] to List<FileItemWrapper>
            List<FileItemWrapper> selectedFilesNDirs = new List<FileItemWrapper>(selection.SelectedElements.Length);
            // Any single wrapper without a Pending Changes hint drops the whole menu, not just
            // that element, so no partial selection is ever handed to the handler.
            foreach (FileItemWrapper wrapper in selection.SelectedElements)
            {
                // this assumes that the context hint is being used to differentiate
                // pending changes nodes from positive nodes
                WrapperContext? vh = wrapper.ContextHint;
                // A null hint also returns, so wrappers whose context was never set are treated as
                // not coming from Pending Changes.
                if (vh == null || (vh.HasValue && (!vh.Equals(WrapperContext.PENDINGCHANGES))))
                {
                    return;
                }
                selectedFilesNDirs.Add(wrapper);
            }
            // Guards against an empty selection, which passes the type check but leaves nothing to
            // check in.
            if (selectedFilesNDirs.Count == 0)
            {
                return;
            }

            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu;

            menu.MenuGroup = MenuGroup.SCM;

            // MenuGroup.TEAM inserts an unwanted separator after unstage menu item
            // and also does not show 'Check-In And Associate Work Items' menu item in RTC Pending Changes in VS2010
            menu.Relevance = 5;

            // UNRESOLVED_CHANGE_API selects the handler's file-and-folder path, unlike the
            // folder-node variant.
            CheckInAndAssociateWorkItemHandler handler = new CheckInAndAssociateWorkItemHandler(pendingChangesView, CheckInAndAssociateWorkItemHandler.NodeType.UNRESOLVED_CHANGE_API, selectedFilesNDirs);
            menu.Command = handler.Command;
            menu.CommandBindings.Add(handler.Binding);
            result.Add(menu);
        }
    }

}
