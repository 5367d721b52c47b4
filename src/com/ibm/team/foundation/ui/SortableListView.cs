/*
 * Adds click-to-sort to a ListView with a GridView: clicking a column header sorts the default
 * collection view of ItemsSource by the property name attached to that column. The header-click
 * handler is registered in the constructor for button clicks that bubble through the list. It
 * resets to ascending for a new header and toggles direction for the same header, then calls Sort
 * and records the header and direction. Sort replaces all sort descriptions with one, refreshes
 * the view, then passes that description to PostSortHandler.
 */
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using RTCUI = com.ibm.team.foundation.ui.resources.UiUtilsResources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.foundation.ui {
    public class SortableListView : ListView {
        public static readonly DependencyProperty SortPropertyNameProperty = DependencyProperty.RegisterAttached("SortPropertyName", typeof(string), typeof(SortableListView));
        /// <summary>
        /// SortFieldType is only stored and read through its accessors; nothing in this class sorts
        /// by it.
        /// </summary>
        public static readonly DependencyProperty SortFieldTypeProperty = DependencyProperty.RegisterAttached("SortFieldType", typeof(string), typeof(SortableListView));

        GridViewColumnHeader _lastHeaderClicked;    //the last sorted upon element in the list, if none was yet clicked we take the default "by column order" sorting and this will be null
        ListSortDirection _lastDirection;       //the last sorted upon direction in the list

        /// <summary>
        /// Called with the sort after each sort the user asks for, e.g. to store it.
        /// </summary>
        public Func<SortDescription, bool> PostSortHandler { get; set; }

        public SortableListView() {
            // ClickEvent bubbles up from buttons inside the list, such as column headers; the
            // handler ignores any source that is not a header.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
        }

        protected virtual void Sort(string sortBy, ListSortDirection direction) {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(ItemsSource);

            if (dataView != null) {
                try {
                    // Clearing first keeps a single active sort, so a previously clicked column
                    // cannot remain as a primary key.
                    dataView.SortDescriptions.Clear();
                    SortDescription sd = new SortDescription(sortBy, direction);
                    dataView.SortDescriptions.Add(sd);
                    dataView.Refresh();
                    if (PostSortHandler != null) {
                        PostSortHandler(sd);
                    }
                }
                catch (Exception e) {
                    RTCTrace.Msg(TraceLevel.Warning, "Error Registering Sort Description for property" + sortBy);
                    RTCTrace.Msg(TraceLevel.Warning, e);
                    
                }
            }
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e) {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            // Padding headers fill the space right of the last column and have no column to read a
            // sort property from.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding) {
                string sortPropertyName = GetSortPropertyName(headerClicked.Column);
                if (!string.IsNullOrEmpty(sortPropertyName)) {
                    ListSortDirection direction;

                    // Example: clicking Name sorts ascending, clicking Name again descending, a
                    // third time ascending; clicking Date next starts ascending again.
                    if (headerClicked != _lastHeaderClicked) {
                        direction = ListSortDirection.Ascending;
                    }
                    else {
                        if (_lastDirection == ListSortDirection.Ascending) {
                            direction = ListSortDirection.Descending;
                        }
                        else {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    Sort(sortPropertyName, direction);
                    // Recorded even when Sort traced a failure, so the next click on this header
                    // toggles from this direction.
                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        public static string GetSortPropertyName(GridViewColumn obj) {
            return (string)obj.GetValue(SortPropertyNameProperty);
        }

        public static void SetSortPropertyName(GridViewColumn obj, string value) {
            obj.SetValue(SortPropertyNameProperty, value);
        }

        public static string GetSortFieldType(GridViewColumn obj) {
            return (string)obj.GetValue(SortFieldTypeProperty);
        }

        public static void SetSortFieldType(GridViewColumn obj, string value) {
            obj.SetValue(SortFieldTypeProperty, value);
        }
    }
}
