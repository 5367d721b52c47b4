using System;
using System.Windows.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.data;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.teamartifact;

namespace com.ibm.team.reports.util
{
    /// <summary>
    /// This class contains utility methods for the reports tree and its commands
    /// </summary>
    public class ReportsUtil
    {
        /// <summary>
        /// Walks up to the parent TreeItem that contains the project area
        /// </summary>
        /// <param name="item">the TreeItem to start from</param>
        /// <returns>The ProjectAreaWorkingCopy element of the TreeItem, or null if none is found</returns>
        public static ProjectAreaWorkingCopy GetProjectArea(TreeItem item)
        {
            if (item == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "PROJECT_AREA_TREE_ITEM_NOT_FOUND");
                return null;
            }
            if (item is TATreeItem)
            {
                return (ProjectAreaWorkingCopy)item.Handle;
            }
            return GetProjectArea(item.Parent);
        }

        /// <summary>
        /// Show the report's web page for the given reports tree item
        /// </summary>
        /// <param name="item">a ReportsTreeViewItem; nothing is shown unless it holds a report</param>
        public static void ShowReportsPage(ReportsTreeViewItem item)
        {
            ShowReportsPage(item.Handle as ReportWrapper);
        }

        /// <summary>
        /// Show the report's web page
        /// </summary>
        /// <param name="wrapper">a ReportWrapper; nothing is shown if it is null</param>
        public static void ShowReportsPage(ReportWrapper wrapper)
        {
            if (wrapper != null)
            {
                // The report's id is the window key, so reopening the same report can target the
                // same browser window.
                OpenInWebBrowser(wrapper.WebURI, wrapper.Name, wrapper.ReportUUID);
            }
        }

        /// <summary>
        /// Opens the given uri in the browser.
        /// </summary>
        /// <param name="uri">URI to open</param>
        public static void OpenInWebBrowser(string uri)
        {
            OpenInWebBrowser(uri, null, null);
        }

        /// <summary>
        /// Opens the given uri through the current web client UI provider
        /// </summary>
        /// <param name="uri">URI to open</param>
        /// <param name="title">title to shown for the external browser window title</param>
        /// <param name="key">identity token for the desired target window</param>
        public static void OpenInWebBrowser(string uri, string title, string key)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri, title, key);
        }

        /// <summary>
        /// Return the data provider of the project area the item belongs to
        /// </summary>
        /// <param name="item">The tree view item to start from</param>
        /// <returns>The data provider or null</returns>
        public static ReportsTreeViewDataProvider GetDataProvider(ReportsTreeViewItem item)
        {
            return ReportsTeamArtifactsContributions.GetDataProvider(GetProjectArea(item));
        }

        /// <summary>
        /// Refresh data for the selected node in the Reports tree view: its children are dropped
        /// and fetched again in the background.
        /// </summary>
        /// <param name="item">The selected tree item</param>
        public static void Refresh(ReportsTreeViewItem item, ReportsTreeViewDataProvider provider, Dispatcher dispatcher)
        {
            ProjectAreaWorkingCopy projArea = GetProjectArea(item);

            // cannot operate on a handle until it is populated
            if (projArea == null || projArea.Parent == null || projArea.Parent.State != TeamRepositoryState.CONNECTED)
            {
                return;
            }

            // remove the children that are currently displayed.
            item.Clear();

            PendingChildrenComputer pcc = new PendingChildrenComputer(dispatcher);
            try
            {
                // add back the children; reports are leaves and have none
                switch (item.Type)
                {
                    case ReportsTreeItemType.REPORTS_DOMAIN:
                        provider.AddReportsDomainItemChildren(item);
                        break;

                    case ReportsTreeItemType.REPORTS_FOLDER:
                        provider.AddReportsFolderItemChildren(item);
                        break;
                }

                // add children to the tree and calculate depend children
                pcc.StartPendingChildrenComputation(item);
            }
            catch (Exception e)
            {
                string message = e.InnerException != null ? e.InnerException.Message : e.Message;
                MessageDetails details = new MessageDetails(message);
                MessageDialog.Error(ReportsUIResources.ErrorFetchingPlanData, details);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ReportsUIResources.ErrorFetchingPlanData);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
            }
        }

        /// <summary>
        /// Set the sort attribute based upon the item type and name: folders sort before reports,
        /// each group by name.
        /// </summary>
        public static void SetSortAttribute(ReportsTreeViewItem reportsTreeViewItem)
        {
            switch (reportsTreeViewItem.Type)
            {
                case ReportsTreeItemType.REPORTS_DOMAIN:
                    reportsTreeViewItem.SortAttribute = reportsTreeViewItem.Name;
                    break;
                case ReportsTreeItemType.REPORTS_FOLDER:
                    reportsTreeViewItem.GroupOrder = "0";
                    reportsTreeViewItem.SortAttribute = reportsTreeViewItem.GroupOrder + reportsTreeViewItem.Name;
                    break;
                case ReportsTreeItemType.REPORT:
                    reportsTreeViewItem.GroupOrder = "1";
                    reportsTreeViewItem.SortAttribute = reportsTreeViewItem.GroupOrder + reportsTreeViewItem.Name;
                    break;
            }
        }
    }
}
