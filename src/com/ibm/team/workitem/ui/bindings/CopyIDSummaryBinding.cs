/*
 * Handles the CopyIDSummary command by putting work item IDs and summaries on the clipboard in two
 * forms: plain "ID:summary" lines, and a map from a formatted label to each item's web URL. When
 * the binding was built with an explorer control, it walks that control's selection. Otherwise a
 * MenuItem sender's CommandParameter decides the source: a TreeView yields the selected history
 * entry, and a WorkItemDisplayWrapper yields one search result. Both helpers return the text and
 * the map through out parameters. Any exception is traced as an error rather than rethrown.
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
    public class CopyIDSummaryBinding : CommandBinding
    {
        /// <summary>
        /// Null when the parameterless constructor is used, which sends the handler to the MenuItem
        /// branch.
        /// </summary>
        private readonly IWorkItemExplorer control;

        public CopyIDSummaryBinding(IWorkItemExplorer control)
        {
            this.control = control;
            Command = WorkItemCommands.CopyIDSummary;
            Executed += CmdExecuted_CopyIDSummay;
        }

        public CopyIDSummaryBinding()
        {
            Command = WorkItemCommands.CopyIDSummary;
            Executed += CmdExecuted_CopyIDSummay;
        }

        public void CmdExecuted_CopyIDSummay(object sender, ExecutedRoutedEventArgs e)
        {
            // s gathers one line per item, each ending in CRLF. urlStringList maps a display label
            // to a URL so the clipboard can also carry links.
            string s = string.Empty;
            Dictionary<string, Uri> urlStringList = new Dictionary<string, Uri>();
            try
            {
                if (control != null)
                {
                    foreach (WorkItemListViewItem listViewItem in control.GetSelectedItems())
                    {
                        // The URL is resolved against the repository that owns the item's project
                        // area.
                        ResourceLocation url = WorkItemWebUrl.GetViewWorkItemWebUrl(listViewItem.Id.ToString(), listViewItem.ProjectArea.Parent);
                        string workitemID = listViewItem.Id.ToString();
                        // The summary goes through HtmlToStringConverter and is then HTML-decoded,
                        // so entity text such as &amp; becomes the plain character.
                        string summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(listViewItem.Summary));
                        string summaryText = workitemID + WorkItemUILibraryResources.COLON + summary;
                        // Two selected items 12 and 13 with summaries A and B give "12", COLON,
                        // "A", CRLF, then "13", COLON, "B", CRLF.
                        s = s + summaryText + "\r\n";
                        summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);
                        // Dictionary.Add throws ArgumentException when two items produce the same
                        // label. The catch then traces the message and nothing reaches the
                        // clipboard.
                        urlStringList.Add(summaryText, url.WebURL);
                    }
                }
                else if (sender is MenuItem)
                {
                    MenuItem menuParameter = sender as MenuItem;
                    TreeView treeView = menuParameter.CommandParameter as TreeView;
                    if (treeView != null)
                    {
                    // Copy Summary from history tree view (MyWork)
                       
                        GetHtmlUrlListForTreeViewItems(treeView, out urlStringList, out s);

                    }
                    else
                    {
                        WorkItemDisplayWrapper wiWrapper = menuParameter.CommandParameter as WorkItemDisplayWrapper;
                        if (wiWrapper == null)
                        {
                            // Returning here skips both the clipboard call and the e.Handled
                            // assignment below.
                            return;
                        }
                        // Copy Summary from searchResult
                        GetHtmlUrlListForWorkItemDisplayWrapper(wiWrapper, out urlStringList, out s);
                    }
                }
                // This is also reached for a sender that is neither handled by a control nor a
                // MenuItem; s is then empty and the map has no entries.
                ClipboardUtils.CopyToClipboard(s, urlStringList);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, WorkItemUILibraryResources.WorkItemExplorer_COPY_ID_SUMMARY_WORKITEM_ERROR + ex.Message);
            }
            // Marks the routed command as handled, including after a traced failure, so it stops
            // routing further.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Builds the text and the map for a single search result, resolving its repository from
        /// the wrapper's URL first.
        /// </summary>
        private void GetHtmlUrlListForWorkItemDisplayWrapper(WorkItemDisplayWrapper wiWrapper, out Dictionary<string, Uri> urlString, out string textString)
        {
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wiWrapper.RepositoryURL);

            urlString = new Dictionary<string, Uri>();
            textString = null;

            ResourceLocation url;
            string workitemID, summary, summaryText;
            url = WorkItemWebUrl.GetViewWorkItemWebUrl(wiWrapper.WorkItemID.ToString(), repo);

            workitemID = wiWrapper.WorkItemID.ToString();
            summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wiWrapper.Summary));
            summaryText = workitemID + WorkItemUILibraryResources.COLON + summary;

            // The value -99999 marks a linked item, per the comment. For such an item the text
            // line and the label are the bare summary, and the URL is looked up by item ID instead
            // of by the work item number.
            if ((wiWrapper.WorkItemID == -99999) && wiWrapper.WorkItemID != null) //linked item
            {
                summaryText = summary;
                textString = textString + summaryText + "\r\n";
                url = WorkItemWebUrl.GetViewWorkItemWebUrlFromItemID(wiWrapper.WorkItemItemID, repo);
            }
            else
            {
                textString = textString + summaryText + "\r\n";
                summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);
            }
            // Exactly one entry is added. For a linked item the key is the summary, and for other
            // items it is the formatted label.
            urlString.Add(summaryText, url.WebURL);
        }

        /// <summary>
        /// Get the summaries of the selected tree view items to the clipboard. 
        /// The view is presented under My Work only. 
        /// </summary>
        private void GetHtmlUrlListForTreeViewItems(TreeView menuParameter, out Dictionary<string, Uri> urlString, out string textString)
        {
            // The outputs start as an empty map and null text, so an early return below hands
            // those values to CopyToClipboard.
            urlString = new Dictionary<string, Uri>();
            textString = null;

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

            // The URL comes from the history entry's stored location rather than from a repository
            // lookup. A malformed value makes the Uri constructor throw, and the caller's catch
            // traces it.
            Uri uri = new Uri(wiHistoryItemWrapper.WorkItemLocation);

            string workitemID = wiHistoryItemWrapper.Id.ToString();
            string summary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(wiHistoryItemWrapper.Summary));
            string summaryText = workitemID + WorkItemUILibraryResources.COLON + summary;
            textString = textString + summaryText + "\r\n";
            summaryText = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, summary, workitemID);
            urlString.Add(summaryText, uri);
        }

    }
}
