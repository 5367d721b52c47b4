/*
 * Turns selected change set links in a work item editor into change set context menu entries. For
 * each link of the change set link type it builds a ChangeSetWrapper holding just the repository
 * URL and item ID, then asks ContextMenuHelper to contribute change set items straight into the
 * parent tree view's context menu. Nothing is added to the result collection passed in.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.wrappers;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.workitem.menucontributions
{

    class WorkItemEditorLinkElementContribution : MenuContributionExtension
    {
        private const string CS_LINK = "com.ibm.team.filesystem.workitems.change_set";
        private const string CS_TOKEN = "changeSetItemId";
        private const string WS_TOKEN = "workspace";

        public WorkItemEditorLinkElementContribution()
            : base(typeof(LinkElementWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.AreAllOfType(typeof(LinkElementWrapper)))
            {
                List<ChangeSetWrapper> linkedChangeSets = new List<ChangeSetWrapper>(1);
                foreach (LinkElementWrapper linkWrapper in selection.SelectedElements)
                {
                    // Only links whose type equals CS_LINK become change set wrappers; links of
                    // any other type are ignored.
                    if (CS_LINK.Equals(linkWrapper.LinkType))
                    {
                        ChangeSetWrapper csw = new ChangeSetWrapper(linkWrapper.RepositoryURL, null, null, "", linkWrapper.ItemId, "", null, "", "", null, WrapperContext.LINK_ONLY, new List<WorkItemDataInChangeset>());
                        // The wrapper is built with LINK_ONLY context and tagged
                        // LINKED_CHANGE_SET, so filters keyed on PENDING_CHANGES, such as the
                        // submit-for-review contribution's, skip it.
                        csw.ViewHint = WrapperViewContext.LINKED_CHANGE_SET;
                        linkedChangeSets.Add(csw);
                    }
                }
                try
                {
                    CustomTreeView tv = selection.ParentView as CustomTreeView;
                    // Only a CustomTreeView parent with at least one change set link gets items;
                    // other views are left alone.
                    if (tv != null && linkedChangeSets.Count > 0)
                    {
                        ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<ChangeSetWrapper>(selection.ParentView, linkedChangeSets), tv.ContextMenu);
                    }
                }
                catch(Exception e)
                {
                    // Failures are traced at Error level with only the exception message and are
                    // not rethrown.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, e.Message);
                }
            }
        }
    }
}
