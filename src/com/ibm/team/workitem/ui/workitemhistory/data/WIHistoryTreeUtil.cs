/*
 * Helpers that give history tree nodes their icon URI, label text and sort keys.
 * WIHistoryTreeItem's constructor calls GetIconUri before the node is built and SetSortAttribute
 * after its fields are set. GetTreeItemDisplayName formats an id and a summary into a node label.
 */
using System;
using System.Text;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.navigator;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    public class WIHistoryTreeUtil
    {
        /// <summary>
        /// returns icon Uri
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Uri GetIconUri(WIHistoryTreeItemType type, object handle)
        {
            string icon = string.Empty;
            Uri uri = null;

            // A work item entry prefers its wrapper type's icon URL and falls back to the general
            // icon in WorkItemImagePool's assembly. A folder uses the history folder icon under
            // Navigator/ in this class's assembly. Any other type returns null.
            switch (type)
            {
                case WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM:
                    if (handle is WorkItemHistoryWrapper)
                    {
                        WorkItemHistoryWrapper wrapper = handle as WorkItemHistoryWrapper;
                        if (wrapper.Type != null)
                        {
                            uri = wrapper.Type.IconURL;
                        }
                    }
                    if (uri == null)
                    {
                        icon = WorkItemImagePool.WORKITEM_GENERAL_ICON;
                        uri = WorkItemImagePool.GetImageUri(icon, WorkItemImagePool.ENABLED);
                    }
                    break;
                case WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER:
                    icon = WorkItemImagePool.WORKITEM_HISTORY_FOLDER;
                    string assemblyName = this.GetType().Assembly.GetName().Name;
                    uri = WorkItemImagePool.GetImageUri(icon, WorkItemImagePool.NAVIGATOR, assemblyName);
                    break;
            }
            return uri;
        }

        public static string GetTreeItemDisplayName(string summary, int id)
        {
            // The summary first has its markup reduced to text by HtmlToStringConverter and only
            // then has HTML entities decoded, and the result is put into the resource format
            // string after the id.
            string decodedSummary = System.Web.HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(summary));
            return string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, id, decodedSummary);
        }


        /// <summary>
        /// The leading digit of SortAttribute is 1 for work item entries, 2 for ordinary folders
        /// and 3 for the older-than folder. Folders append their day count, so a folder with 7 days
        /// gives "27", the older-than folder "37", and the default -1 days gives "2-1".
        /// </summary>
        public static void SetSortAttribute(WIHistoryTreeItem wiHistoryTreeItem)
        {
            switch (wiHistoryTreeItem.Type)
            {
                case WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_FOLDER:
                    if (!wiHistoryTreeItem.OlderThanGroup)
                    {
                        wiHistoryTreeItem.GroupOrder = "2";
                        wiHistoryTreeItem.SortAttribute = wiHistoryTreeItem.GroupOrder + wiHistoryTreeItem.LastAccessedDaysAgo.ToString();
                    }
                    else
                    {
                        wiHistoryTreeItem.GroupOrder = "3";
                        wiHistoryTreeItem.SortAttribute = wiHistoryTreeItem.GroupOrder + wiHistoryTreeItem.LastAccessedDaysAgo.ToString();
                    }
                    break;
                case WIHistoryTreeItemType.WORK_ITEM_HISTORY_OBJECT_ITEM:
                    // Entries whose handle is not a wrapper get no GroupOrder or SortAttribute.
                    // For a difference of 500 and a name "Fix" the key is "1500Fix", so the name
                    // only separates equal differences. long.Parse throws if TimeStamp is null or
                    // not an integer, and nothing here catches it.
                    if (wiHistoryTreeItem.Handle is WorkItemHistoryWrapper)
                    {
                        wiHistoryTreeItem.GroupOrder = "1";
                        //smaller difference bettwen current sys date and timestamp will have smaller number to sort with
                        string timeStampStr = (wiHistoryTreeItem.Handle as WorkItemHistoryWrapper).TimeStamp;
                        long timeStamp = long.Parse(timeStampStr);
                        long ticks = DateTime.UtcNow.ToBinary();
                        long diff = ticks - timeStamp;
                        wiHistoryTreeItem.SortAttribute = wiHistoryTreeItem.GroupOrder + diff.ToString() + wiHistoryTreeItem.Name;
                    }
                    break;
            }
        }
    }
}
