/*
 * Handles the CopyWebURL command by putting work item web URLs on the clipboard, one per line,
 * together with a map from a formatted label to each URL. The item source is chosen as in the ID
 * and summary copy: the explorer control's selection when one was supplied, otherwise the
 * MenuItem's CommandParameter, either a history TreeView or a single search result wrapper.
 * Failures are caught and traced as errors, and the routed event is marked handled except when a
 * search-result parameter is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.data;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.bindings
{
    public class CopyWebURBinding : CommandBinding
    {
        /// <summary>
        /// Null when the parameterless constructor is used; the handler then relies on the MenuItem
        /// sender.
        /// </summary>
        private readonly IWorkItemExplorer control;

        public CopyWebURBinding(IWorkItemExplorer control)
        {
            this.control = control;
            Command = WorkItemCommands.CopyWebURL;
            Executed += CmdExecuted_CopyWebURL;
        }

        public CopyWebURBinding()
        {
            Command = WorkItemCommands.CopyWebURL;
            Executed += CmdExecuted_CopyWebURL;
        }

        public void CmdExecuted_CopyWebURL(object sender, ExecutedRoutedEventArgs e)
        {
            // Starting s at empty means a call that matches no branch still passes a non-null
            // string to the clipboard.
            string s = string.Empty;
            Dictionary<string, Uri> urlStringList = new Dictionary<string, Uri>();
            try
            {
                if (control != null)
                {
                    foreach (WorkItemListViewItem listViewItem in control.GetSelectedItems())
                    {
                        ResourceLocation url = WorkItemWebUrl.GetViewWorkItemWebUrl(listViewItem.Id.ToString(), listViewItem.ProjectArea.Parent);
                        string workitemID = listViewItem.Id.ToString();
                        string summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(listViewItem.Summary));
                        // The label pairs summary and ID through the resource format. The plain
                        // text, by contrast, is only the URL.
                        string summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);

                        // Each line is the URL followed by CRLF, so three selected items give
                        // three lines.
                        s = s + url.WebURL + "\r\n";
                        // The same label twice makes Add throw, which skips the clipboard call and
                        // is traced below.
                        urlStringList.Add(summaryText, url.WebURL);
                    }
                }
                else if (sender is MenuItem)
                {
                    MenuItem menuParameter = sender as MenuItem;
                    TreeView treeView = menuParameter.CommandParameter as TreeView;
                    if (treeView != null)
                    {
                        // Copy web URL from history tree view (MyWork)
                        GetHtmlUrlListForTreeViewItems(treeView, out urlStringList, out s);

                    }
                    else
                    {
                        WorkItemDisplayWrapper wiWrapper = menuParameter.CommandParameter as WorkItemDisplayWrapper;
                        if (wiWrapper == null)
                        {
                            // Returns without setting e.Handled, since the return exits before the
                            // final check.
                            return;
                        }
                        // Copy web URL from searchResult
                        GetHtmlUrlListForWorkItemDisplayWrapper(wiWrapper, out urlStringList, out s);
                    }
                }
                // The helpers may leave s null and the map empty when nothing usable was selected.
                ClipboardUtils.CopyToClipboard(s, urlStringList);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, WorkItemUILibraryResources.WorkItemExplorer_COPY_WEBURL_WORKITEM_ERROR + ex.Message);
            }
            // Marks the command handled even after a traced error.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Produces the URL line and the label entry for one search result. The URL is first
        /// resolved by work item number, then replaced for a linked item.
        /// </summary>
        private void GetHtmlUrlListForWorkItemDisplayWrapper(WorkItemDisplayWrapper wiWrapper, out Dictionary<string, Uri> dictionary, out string list)
        {

            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wiWrapper.RepositoryURL);
            dictionary = new Dictionary<string, Uri>();
            list = null;
            string summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wiWrapper.Summary));
            string workitemID = wiWrapper.WorkItemID.ToString();
            string summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);
            
            ResourceLocation url = WorkItemWebUrl.GetViewWorkItemWebUrl(wiWrapper.WorkItemID.ToString(), repo);
            // A linked item, marked by -99999, uses its bare summary as the label and an
            // item-ID-based URL.
            if (((wiWrapper.WorkItemID == -99999) && wiWrapper.WorkItemID != null)) //linked item
            {
                summaryText = summary;
                url = WorkItemWebUrl.GetViewWorkItemWebUrlFromItemID(wiWrapper.WorkItemItemID, repo);
            }
            // Only when a URL was resolved are the text and the entry filled; otherwise list stays
            // null and the map stays empty.
            if (url != null)
            {
                list = url.WebURL + "\r\n";
                dictionary.Add(summaryText, url.WebURL);
            }
        }

        /// <summary>
        /// Get the web URLs of the selected tree view items to the clipboard. 
        /// The view is presented under My Work only. 
        /// </summary>
        private static void GetHtmlUrlListForTreeViewItems(TreeView menuParameter, out Dictionary<string, Uri> dictionary, out string list)
        {
            // Static because it needs no instance state; empty outputs are returned when the
            // selection is not a history entry.
            dictionary = new Dictionary<string, Uri>();
            list = null;

            WIHistoryTreeItem wiHistoryTreeItem = menuParameter.SelectedItem as WIHistoryTreeItem;
            if (wiHistoryTreeItem == null)
            {
                return;
            }

            WorkItemHistoryWrapper wiHistoryItemWrapper = wiHistoryTreeItem.Handle as WorkItemHistoryWrapper;
            if (wiHistoryItemWrapper == null)
            {
                return;
            }

            // The URL is parsed from the entry's stored location, and the Uri constructor throws
            // on a malformed string.
            Uri uri = new Uri(wiHistoryItemWrapper.WorkItemLocation);

            string workitemID = wiHistoryItemWrapper.Id.ToString();
            string summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wiHistoryItemWrapper.Summary));
            string summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);
            // Concatenation uses the Uri's string form, giving the address followed by CRLF.
            list = uri + "\r\n";
            dictionary.Add(summaryText, uri);
        }

    }
}
