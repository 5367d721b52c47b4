using System;
using System.Windows.Threading;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.data;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.teamartifact;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.favorites.resources;
using com.ibm.team.process.ui.internalimpl;
using System.Windows.Media;
using System.Windows.Controls;
using Color = System.Windows.Media.Color;
using com.ibm.team.process.ui.favorites;

namespace com.ibm.team.plans.util
{
    /// <summary>
    /// This class contains utility methods for the Action code 
    /// </summary>
    public class PlansUtil
    {
        /// <summary>
        /// Walks up to the parent TreeItem that contains teh project area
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
            // Only a TATreeItem is treated as the project-area node; its Handle is cast directly,
            // so a TATreeItem whose Handle is not a ProjectAreaWorkingCopy throws
            // InvalidCastException.
            if (item is TATreeItem)
            {
                return (ProjectAreaWorkingCopy)item.Handle;
            }
            // Recurses toward the root; reaching a null parent ends the walk, logs a warning and
            // returns null.
            return GetProjectArea(item.Parent);
        }

        /// <summary>
        /// Show the Plan Web page in the default browser for the given Plans TreeItem
        /// </summary>
        /// <param name="item">a PlansTreeViewItem</param>
        public static void ShowPlanPage(PlansTreeViewItem item)
        {
            // A handle that is not a PlanWrapper becomes null, which the overload below silently
            // ignores; a null item throws before that.
            ShowPlanPage(item.Handle as PlanWrapper);
        }

        /// <summary>
        /// Show the Plan Web page in the default browser for the given plan
        /// </summary>
        /// <param name="wrapper">a PlanWrapper; nothing is shown if it is null or not a plan</param>
        public static void ShowPlanPage(PlanWrapper wrapper)
        {
            if (wrapper != null && wrapper.IsPlan)
            {
                // The plan's item ID is the window key, so reopening the same plan can target the
                // same browser window.
                OpenInWebBrowser(wrapper.WebURI, string.Format(PlansUIResources.PlansWebCaption, wrapper.Label),
                        wrapper.ItemID);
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
        /// Return the provider for self from the teamartifact package
        /// </summary>
        /// <param name="item">The tree view item to start from</param>
        /// <returns>The data provider or null</returns>
        public static PlansTreeViewDataProvider GetDataProvider(PlansTreeViewItem item)
        {
            // Resolves the owning project area first; if none is found, null is passed on to the
            // contributions lookup.
            return PlansTeamArtifactsContributions.GetDataProvider(GetProjectArea(item));
        }

        /// <summary>
        /// Refresh data for the selected node in the Plans tree view
        /// </summary>
        /// <param name="item">The selected tree item</param>
        public static void RefreshPlans(PlansTreeViewItem item, PlansTreeViewDataProvider provider, Dispatcher dispatcher)
        {
            // Also serves as the guard for items outside any project area, which return without
            // touching the tree.
            ProjectAreaWorkingCopy projArea = GetProjectArea(item);

            // cannot operate on a handle until it is populated
            if (projArea == null || projArea.Parent == null || projArea.Parent.State != TeamRepositoryState.CONNECTED)
            {
                return;
            }

            // remove the children that are currently displayed.
            item.Clear();

            // Get the pending children computer
            PendingChildrenComputer pcc = new PendingChildrenComputer(dispatcher);

            // Children have already been cleared at this point, so any failure below leaves the
            // node empty until the next refresh.
            try
            {
                // add back the children
                switch (item.Type)
                {
                    // Types not listed here, such as PLAN or RECENT_PLANS, add no children but
                    // still run the pending-children computation.
                    case PlansTreeItemType.PLANS_FOLDER:
                        provider.AddPlansFolderItemChildren(item);
                        break;

                    case PlansTreeItemType.MY_CURRENT_PLANS:
                    case PlansTreeItemType.CURRENT_PLANS:
                    case PlansTreeItemType.ALL_PLANS:
                        // The three top-level folders share one loader, which is told which folder
                        // kind to fill.
                        provider.AddTopPlansFolderItemChildren(item, item.Type);
                        break;

                    case PlansTreeItemType.DEV_LINE:
                        provider.AddDevLinesItemChildren(item);
                        break;

                    case PlansTreeItemType.ITERATION:
                        provider.AddIterationItemChildren(item);
                        break;
                }

                // add children to the tree and calculate depend children
                pcc.StartPendingChildrenComputation(item);
            }
            catch (Exception e)
            {
                // Server failures are often wrapped, so the inner message is shown to the user
                // when present; the trace still records the outer message.
                string message = e.InnerException != null ? e.InnerException.Message : e.Message;
                MessageDetails details =
                        new MessageDetails(message);
                // The error is shown in a modal dialog and not rethrown, so callers cannot tell
                // that the refresh failed.
                MessageDialog.Error(PlansUIResources.ErrorFetchingPlanData, details);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, PlansUIResources.ErrorFetchingPlanData);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
            }

        }


        /// <summary>
        /// Get the icon image URI associated with a plan wrapper
        /// </summary>
        /// <param name="wrapper">the plan</param>
        /// <returns>a Uri or null</returns>
        public static Uri GetImageURI(PlanWrapper wrapper)
        {
            String key = null;
            if (wrapper != null)
            {
                // Plan kinds without a case here leave the key null and get no icon.
                switch (wrapper.Type)
                {
                    case PlanType.DEVELOPMENT_LINE:
                        key = PlansImageCollection.DEVELOPMENT_LINE;
                        break;
                    case PlanType.PLANS_DOMAIN:
                        key = PlansImageCollection.PLANS_DOMAIN;
                        break;
                    case PlanType.CURRENT_ITERATION:
                        key = PlansImageCollection.CURR_ITER_PLAN;
                        break;
                    case PlanType.ITERATION:
                        key = PlansImageCollection.ITER_PLAN;
                        break;
                    case PlanType.RELEASE:
                        key = PlansImageCollection.RELEASE_PLAN;
                        break;
                    case PlanType.PRODUCT_BACKLOG:
                        key = PlansImageCollection.PRODUCT_BACKLOG;
                        break;
                }
            }
            // A null or empty key means there is no image, so null is returned instead of a
            // lookup.
            if (!String.IsNullOrEmpty(key))
            {
                return PlansImageCollection.GetImageUri(key);
            }

            return null;
        }

        /// <summary>
        /// Get the ID of the development line containing
        /// the specified tree item, or null if there is no containing development line
        /// </summary>
        /// <param name="item">a tree item</param>
        /// <returns>null or the ID of the containing development line</returns>
        public static String GetDevLineId(TreeItem item)
        {
            TreeItem devLineItem = item;
            // Checks the starting item itself before its ancestors, so a development-line item
            // returns its own ID.
            while (devLineItem != null)
            {
                PlanWrapper wrapper = devLineItem.Handle as PlanWrapper;
                if (wrapper != null && wrapper.IsDevLine)
                {
                    return wrapper.ItemID;
                }
                devLineItem = devLineItem.Parent;
            }
            return null;
        }

        /// <summary>
        /// Set the sort attribute based upon the item type and name
        /// </summary>
        /// <param name="plansTreeViewItem"></param>
        public static void SetSortAttribute(PlansTreeViewItem plansTreeViewItem)
        {
            // The one-character group prefix sorts groups before names, so "0Zeta" sorts before
            // "1Alpha". Top-level folders order as recent (0), my current (1), current (2), all
            // (3); development lines and iterations (0) sort before plans (1).
            switch (plansTreeViewItem.Type)
            {
                case PlansTreeItemType.PLANS_FOLDER:
                    // Plan folders sort by name alone and keep whatever GroupOrder they already
                    // had.
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.MY_CURRENT_PLANS:
                    plansTreeViewItem.GroupOrder = "1";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.CURRENT_PLANS:
                    plansTreeViewItem.GroupOrder = "2";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.ALL_PLANS:
                    plansTreeViewItem.GroupOrder = "3";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.RECENT_PLANS:
                    plansTreeViewItem.GroupOrder = "0";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.DEV_LINE:
                case PlansTreeItemType.ITERATION:
                    plansTreeViewItem.GroupOrder = "0";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
                case PlansTreeItemType.PLAN:
                    plansTreeViewItem.GroupOrder = "1";
                    plansTreeViewItem.SortAttribute = plansTreeViewItem.GroupOrder + plansTreeViewItem.Name;
                    break;
            }
        }
    }
}
