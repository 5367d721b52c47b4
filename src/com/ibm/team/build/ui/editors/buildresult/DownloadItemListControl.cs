/*
 * Lists a build's downloadable items in a sortable list view that can be filtered by a regular
 * expression, and starts a download or opens a link when an item is clicked. Initialize sorts the
 * given items with the supplied comparer, or with a DownloadItemSorter that orders by label then
 * name, and copies them into the ObservableCollection bound to the view. The search box switches
 * the view's source between that full collection and a filtered copy. DownloadItemSorter orders by
 * a column and direction read from two preference keys on every comparison and falls back to label
 * then name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.build.util;
using System.Windows.Documents;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;
using IServiceProvider = System.IServiceProvider;
using System.Resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for DownloadItemListControl.xaml
    /// </summary>

    internal partial class DownloadItemListControl : UserControl
    {
        /// <summary>
        /// Bound as the list view's ItemsSource in the constructor; filtering replaces the view's
        /// source, not this collection.
        /// </summary>
        public ObservableCollection<DownloadItem> DownloadItems;
        private IComparer<DownloadItem> comparer;

        public DownloadItemListControl()
        {
            this.InitializeComponent();
            DownloadItems = new ObservableCollection<DownloadItem>();
            DownloadsListView.ItemsSource = DownloadItems;

        }

        /// <summary>
        /// The supplied comparer is applied only in Initialize.
        /// </summary>
        public DownloadItemListControl(IComparer<DownloadItem> comparer)
            : this()
        {
            this.comparer = comparer;
        }

        /// <summary>
        /// Sorts the caller's list in place before copying, so the caller's list ends up in the
        /// same order as the view.
        /// </summary>
        public void Initialize(List<DownloadItem> downloads)
        {
            if (comparer == null)
                comparer = new DownloadItemSorter();
            downloads.Sort(comparer);
            DownloadItems.Clear();
            foreach (DownloadItem item in downloads)
            {
                DownloadItems.Add(item);
            }
        }

        /// <summary>
        /// Collects the selected rows that are DownloadItem instances into a selection, creating a
        /// context menu first if the element has none, and lets the registered contributors add
        /// entries to that menu; an empty selection is still passed on.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement menuItem = sender as FrameworkElement;
            if (menuItem == null)
                return;

            ContextMenu contextMenu = menuItem.ContextMenu;
            if (contextMenu == null)
            {
                contextMenu = new ContextMenu();
                menuItem.ContextMenu = contextMenu;
            }

            Selection selection = null;
            List<DownloadItem> items = new List<DownloadItem>();
            foreach (Object selectedDownload in DownloadsListView.SelectedItems)
            {
                DownloadItem downloadItem = selectedDownload as DownloadItem;
                if (downloadItem != null)
                {
                    items.Add(downloadItem);
                }
            }
            selection = Selection.Create<DownloadItem>(this, items);
            ContextMenuHelper.ContributeItemsToContextMenu(selection, contextMenu);
        }

        /// <summary>
        /// The clicked hyperlink's Tag carries the item: a repository content id takes precedence
        /// and starts a download, otherwise a URL is opened, and with neither nothing happens. Any
        /// exception, including one from a source that is not a hyperlink tagged with a
        /// DownloadItem, is traced and not rethrown.
        /// </summary>
        private void OnUrlClicked(object sender, RoutedEventArgs e)
        {
            if (e.Source == null)
                return;

            try
            {
                Hyperlink link = e.Source as Hyperlink;
                DownloadItem item = link.Tag as DownloadItem;
                if (!string.IsNullOrEmpty(item.ContentId))
                {
                    RepositoryContentDownloader download = new RepositoryContentDownloader(this, item);
                    download.StartDownload();
                }
                else if (!string.IsNullOrEmpty(item.URL))
                {
                    BuildUtil.OpenURI(item.URL);
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        private void Go_Button_Click(object sender, RoutedEventArgs e)
        {
            FilterDownloadList();
        }


        /// <summary>
        /// The search text is a case-insensitive regular expression, so log matches an item named
        /// build.LOG and a dot matches any character. Text that is empty after trimming restores
        /// the full collection; a pattern that does not parse is traced and leaves the current list
        /// as it is.
        /// </summary>
        private void FilterDownloadList()
        {
            string filter = SearchText.Text.Trim();
            if (filter.Equals(string.Empty))
            {
                DownloadsListView.ItemsSource = this.DownloadItems;
                return;
            }

            ObservableCollection<DownloadItem> filteredDownloads = new ObservableCollection<DownloadItem>();
            Regex regExp = null;
            try
            {
                regExp = new Regex(filter, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return;
            }
            foreach (DownloadItem item in DownloadItems)
            {
                try
                {
                    // An item is kept when its name, label or description matches, checked in that
                    // order; a null field reached in the check throws ArgumentNullException, which
                    // is traced and leaves that item out.
                    if (regExp.IsMatch(item.Name) ||
                            regExp.IsMatch(item.Label) ||
                            regExp.IsMatch(item.Description)
                        )
                    {
                        filteredDownloads.Add(item);
                    }
                }
                catch (ArgumentNullException e)
                {
                    RTCTrace.Exception(e);
                }
            }
            // The view now shows a new collection, so later changes to DownloadItems appear only
            // once the filter is cleared.
            DownloadsListView.ItemsSource = filteredDownloads;
        }
    }

    internal class DownloadItemSorter : IComparer<DownloadItem>
    {
        /// <summary>
        /// These hold preference keys, not values; the column and order are looked up under them on
        /// every Compare, so a changed preference takes effect at the next sort.
        /// </summary>
        private string sortColumnKey;
        private string sortOrderKey;
        public DownloadItemSorter()
        {
            sortColumnKey = null;
            sortOrderKey = null;
        }
        public DownloadItemSorter(string sortColumnKey, string sortOrderKey)
        {
            this.sortColumnKey = sortColumnKey;
            this.sortOrderKey = sortOrderKey;
        }


        /// <summary>
        /// With either key null or empty, items are ordered by label then name and no direction is
        /// applied. Otherwise the column preference picks the field and the order preference picks
        /// the direction: when IsTrueValue accepts it the result is kept, otherwise it is negated.
        /// For example, sizes 10 and 20 give a negative result, so 10 comes first; when the order
        /// value is not accepted the sign flips and 20 comes first.
        /// </summary>
        public int Compare(DownloadItem x, DownloadItem y)
        {
            int result = 1;
            if (string.IsNullOrEmpty(sortColumnKey) || string.IsNullOrEmpty(sortOrderKey))
            {
                return CompareLabelThenName(x, y);
            }

            string sortColumn = BuildPreferenceManager.GetPreferenceValue(sortColumnKey);
            string sortOrder = BuildPreferenceManager.GetPreferenceValue(sortOrderKey);
            switch(sortColumn)
            {
                case "Description":                    
                    // Ties on description fall through to the name comparison; a null description
                    // on x gives 1, which places x after y.
                    result = x.Description == null ? 1 : x.Description.CompareTo(y.Description);                    
                    if (result == 0)
                        result = x.Name == null ? 1 : x.Name.CompareTo(y.Name);
                    break;
                case "Name":
                    result = x.Name == null ? 1 : x.Name.CompareTo(y.Name);
                    break;
                case "SizeInternal":
                    // Sizes are compared directly, so sizes far apart keep their order.
                    result = x.SizeInternal.CompareTo(y.SizeInternal);
                    if (result == 0)
                        result = x.Name == null ? 1 : x.Name.CompareTo(y.Name);
                    break;
                case "ContributedTime":
                    // Times are compared directly, so times far apart keep their order.
                    result = x.ContributedTime.CompareTo(y.ContributedTime);
                    if (result == 0)
                        result = x.Name == null ? 1 : x.Name.CompareTo(y.Name);
                    break;
                default:
                    // An unknown or missing column falls back to label then name.
                    result = CompareLabelThenName(x, y);
                    break;

            }

            if (BuildPreferenceManager.IsTrueValue(sortOrder))
                return result;
            return result * -1;
        }

        /// <summary>
        /// Compares by label, then by name when the labels are equal; a null sorts before any
        /// non-null value.
        /// </summary>
        private static int CompareLabelThenName(DownloadItem x, DownloadItem y)
        {
            int result = string.Compare(x.Label, y.Label);
            if (result == 0)
            {
                result = string.Compare(x.Name, y.Name);
            }
            return result;
        }
       
    }   
}
