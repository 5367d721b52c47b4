/*
 * Lists URL items as hyperlinks in a list view. Initialize copies the given items into the
 * observable UrlItems collection and binds it as the list's source. Clicking a link runs the
 * item's handler when one is set, and otherwise opens the link's address. The context menu is
 * filled from the items currently selected.
 */
using com.ibm.team.build.data;
using com.ibm.team.foundation.ui.registry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.utils;


namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// Interaction logic for URLListViewControl.xaml
    /// </summary>
    public partial class URLListViewControl : UserControl
    {
        /// <summary>
        /// Bound as the list's ItemsSource. Initialize and Clear change it in place.
        /// </summary>
        public ObservableCollection<URLItem> UrlItems = new ObservableCollection<URLItem>();
        public URLListViewControl()
        {
            InitializeComponent();
        }

        public void Initialize(List<URLItem> items)
        {
            UrlItems.Clear();
            foreach(URLItem item in items){
                // Adds a new URLItem built from each input's name, URL, handler and type, rather
                // than the input object itself.
                UrlItems.Add(new URLItem(item.Name, item.URL, item.Handler,item.Type));
            }

            URLListView.ItemsSource = UrlItems;            
        }

        public void Clear()
        {
            UrlItems.Clear();
            URLListView.ItemsSource = UrlItems;
        }

        private void OnContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            ContextMenu menu = element.ContextMenu;
            if (menu == null)
            {
                // Creates a menu the first time one is needed, so the contributions have a target.
                menu = new ContextMenu();
                element.ContextMenu = menu;
            }

            List<URLItem> urlItems = new List<URLItem>();
            foreach (object selectedItem in this.URLListView.SelectedItems)
            {
                URLItem urlItem = selectedItem as URLItem;
                if (urlItem != null)
                {
                    urlItems.Add(urlItem);
                }
            }

            // Selected entries that are not URLItems are dropped. The selection wraps this control
            // and the remaining items for the contribution helper.
            Selection sel = Selection.Create<URLItem>(this, urlItems);
            ContextMenuHelper.ContributeItemsToContextMenu(sel, menu);
        }

        private void OnURLClicked(object sender, RoutedEventArgs e)
        {
            if (e.Source == null)
            {
                return;
            }
            try
            {
                // If the source is not a Hyperlink, or the Tag is not a URLItem, the cast throws,
                // and the catch block traces the exception.
                Hyperlink hlink = (Hyperlink)e.Source;
                if (hlink.Tag != null)
                {
                    URLItem urlItem = (URLItem)hlink.Tag;
                    // A handler takes priority and ends the click. Without a handler, the link's
                    // navigate URI is opened.
                    if (urlItem.Handler != null)
                    {
                        urlItem.Handler.Invoke(null);
                        return;
                    }                    
                }

                if (hlink.NavigateUri != null && !string.IsNullOrEmpty(hlink.NavigateUri.AbsoluteUri))
                {
                    OpenArtifactUtil.OpenArtifact(null, hlink.NavigateUri.AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }
    }
}
