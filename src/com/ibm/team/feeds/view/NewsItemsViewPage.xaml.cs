/*
 * Shows the items of one feed channel in an embedded web browser, next to a side panel of filter
 * controls built from the shared filter registry. The constructor wires browser scripting and
 * channel-removal events, sets up a 700 ms search debounce timer and builds the filter controls
 * once, before any channel is loaded. LoadFeed then swaps in a channel: it takes that channel's
 * FeedFilterManager, seeds it with each registry filter's default state, applies it and creates a
 * fresh ItemViewer. Each checkbox, radio button or search edit writes enable states into the
 * current filterManager, re-applies it and refreshes the viewer. LoadFeed and OnChannelRemoved
 * share lockobject while they replace or dispose itemviewer and fChannel.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.view.javascript;
using com.ibm.team.feeds.view.helper;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.ui.filters;
using System.Windows.Threading;
using com.ibm.team.feeds.filters;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.resources;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for NewsItemsViewPage.xaml
    /// </summary>
    public partial class NewsItemsViewPage : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Renders the current channel into webcontrol. LoadFeed disposes and replaces it, and
        /// OnChannelRemoved disposes it when its channel goes away.
        /// </summary>
        private ItemViewer itemviewer;
        private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
        /// <summary>
        /// Held by both LoadFeed and OnChannelRemoved, so a removal cannot dispose the viewer while
        /// a new one is being set up.
        /// </summary>
        private Object lockobject = new Object();
        /// <summary>
        /// Bound to title_icon, and handed each newly loaded channel so its icon follows that
        /// channel's loading state.
        /// </summary>
        private NewsTitleDecorator titleDecorator;
        private Channel fChannel;
        /// <summary>
        /// Comes from the loaded channel and stays null until the first LoadFeed. Every filter
        /// handler writes enable states into this instance.
        /// </summary>
        private FeedFilterManager filterManager;
        /// <summary>
        /// The registry's search filter, shared by id. The debounce timer writes the search box
        /// text into its TextToSearchFilter.
        /// </summary>
        private ItemViewerFilter textFilter;
        private DispatcherTimer delayTimer;
        /// <summary>
        /// The registry's scope filter list as read in initFilters. The radio handlers walk it so
        /// that at most one scope filter is enabled at a time.
        /// </summary>
        private List<ItemViewerFilter> scopeLevelFilters;
        /// <summary>
        /// Backs FilterVisibility, which AllFiltersPanel binds to through its DataContext.
        /// </summary>
        private Visibility filterVisibility;
        private Color fontColor = Colors.RoyalBlue;

        public NewsItemsViewPage()
        {
            InitializeComponent();
            // Turns off the browser's own context menu. ObjectForScripting exposes a
            // ScriptingMediatorObject wrapping this page to script in the rendered items.
            this.webcontrol.webBrowser.IsWebBrowserContextMenuEnabled = false;
            ScriptingMediatorObject scriptingMediatorObject = new ScriptingMediatorObject(this);
            this.webcontrol.webBrowser.ObjectForScripting = scriptingMediatorObject;
            mediator.ChannelRemoved += OnChannelRemoved;
            titleDecorator = new NewsTitleDecorator();
            delayTimer = new DispatcherTimer();
            // A 700 ms debounce: OnTextChange restarts the timer on every edit, so the search runs
            // only 700 ms after the last keystroke.
            delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            delayTimer.Tick += new EventHandler(delayTimer_Tick);
            AllFiltersPanel.DataContext = this;
            // The filter controls are built once here, with no channel loaded. Their handlers act
            // on whichever channel's filterManager is current when they fire.
            initFilters();
        }

        /// <summary>
        /// LoadFeed 
        /// 
        /// This method loads a feed given a channel. 
        /// 
        /// It Creates a new Item Viewer for a given Channel.
        /// It sets the ILabelProvider of the Item Viewer, takes the filter Manager of the Channel and iniitializes the filters.
        /// 
        /// </summary>
        /// <param name="channel"></param>
        public void LoadFeed(Channel channel)
        {
            lock (lockobject)
            {
                // The previous viewer is disposed before the new one replaces it.
                if (itemviewer != null)
                    itemviewer.Dispose();
                fChannel = channel;
                this.filterManager = channel.FilterManager;
                // Registers every scope, inclusion and exclusion filter with its
                // IsEnabledByDefault value, not the current checkbox or radio state. This runs
                // before the first ApplyFilter for this channel.
                this.InitFilterStatus();
                filterManager.ApplyFilter();
                if (titleDecorator != null)
                    titleDecorator.Channel = channel;
                this.tblock.Text = fChannel.getTitle();
                itemviewer = new ItemViewer(fChannel, 1, webcontrol, this);
                IItemViewerLabelProvider labelProvider = FeedManager.getDefault().GetLabelProvider(fChannel.FeedType);
                // Uses the label provider FeedManager registers for this feed type, or
                // DefaultItemViewerLabelProvider when it returns null.
                itemviewer.setLabelProvider(labelProvider == null ? new DefaultItemViewerLabelProvider() : labelProvider);
                itemviewer.refresh();
                // The bindings are set only after the new viewer has been refreshed.
                webcontrol.DataContext = itemviewer;
                title_icon.DataContext = titleDecorator;
            }
        }
        public ItemViewer ItemViewer
        {
            get { return itemviewer; }
        }

        public Color FontColor { get { return fontColor; } }

        public Visibility FilterVisibility
        {
            get { return filterVisibility; }
            set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (filterVisibility != value)
                {
                    filterVisibility = value;
                    this.OnPropertyChanged("FilterVisibility");
                }
            }
        }

        public void ShowFiltersPanel(Boolean show)
        {
            // False gives Collapsed rather than Hidden, so the hidden panel takes no layout space.
            if (show)
                FilterVisibility = System.Windows.Visibility.Visible;
            else
                FilterVisibility = System.Windows.Visibility.Collapsed;
        }



        private void RefreshView()
        {
            // Does nothing while no viewer exists, such as before the first LoadFeed.
            if (itemviewer != null)
                itemviewer.refresh();
        }

        private void initFilters()
        {
            FilterPanel.Children.Clear();
            // Looks up the search filter by id in the search group. When it is absent, it is
            // created and added to the registry, so later pages find and share that same instance.
            textFilter = FeedsFilterRegistry.INSTANCE.GetFilterById("com.ibm.team.feed.ui.internal.itemview.SearchTextFilter", ItemViewerFilter.GROUP_SEARCH);
            if (textFilter == null)
            {
                textFilter = CreateSearchTextFilter();
                FeedsFilterRegistry.INSTANCE.AddFilter(textFilter);
            }

            var displayFilters = FeedsFilterRegistry.INSTANCE.InclusionFilters;
            var hideFilters = FeedsFilterRegistry.INSTANCE.ExclusionFilters;
            var scopeFilters = FeedsFilterRegistry.INSTANCE.ScopeFilters;
            this.scopeLevelFilters = scopeFilters;

            // The scope section is a header, then an "All" radio only when there are two or more
            // scope filters, then one radio per scope filter.
            if (scopeFilters.Count > 0)
            {
                AddScopeFilterLabel();
                if (scopeFilters.Count > 1)
                {
                    AddUIControlForScopeButtonAll(scopeFilters);
                }
                AddUIControlsForFilters(scopeFilters);
            }

            if (displayFilters.Count > 0)
            {
                // Sorts the list returned by the registry in place, by filter Name.
                SortFiltersOnLabel(displayFilters);
                AddShowFilterLabel();
                AddUIControlsForFilters(displayFilters);
            }
            if (hideFilters.Count > 0)
            {
                SortFiltersOnLabel(hideFilters);
                AddHideFilterLabel();
                AddUIControlsForFilters(hideFilters);
            }
        }

        private void AddScopeFilterLabel()
        {
            // The header labels in these three methods differ only in their text: each is
            // disabled, bold and drawn in FontColor, with a top margin of 10.
            Label lbl_default = new Label();
            lbl_default.Content = FeedsResources.ScopeFilterLabel;
            lbl_default.Foreground = new SolidColorBrush(FontColor);
            lbl_default.IsEnabled = false;
            lbl_default.FontWeight = FontWeights.Bold;
            lbl_default.Margin = new Thickness(0, 10, 0, 0);
            FilterPanel.Children.Add(lbl_default);
        }

        private void AddShowFilterLabel()
        {
            Label lbl_default = new Label();
            lbl_default.Content = FeedsResources.ShowFilterLabel;
            lbl_default.Foreground = new SolidColorBrush(FontColor);
            lbl_default.IsEnabled = false;
            lbl_default.FontWeight = FontWeights.Bold;
            lbl_default.Margin = new Thickness(0, 10, 0, 0);
            FilterPanel.Children.Add(lbl_default);
        }

        private void AddHideFilterLabel()
        {
            Label lbl = new Label();
            lbl.Content = FeedsResources.HideFilterLabel;
            lbl.Foreground = new SolidColorBrush(FontColor);
            lbl.IsEnabled = false;
            lbl.FontWeight = FontWeights.Bold;
            lbl.Margin = new Thickness(0, 10, 0, 0);
            FilterPanel.Children.Add(lbl);
        }


        private void InitFilterStatus()
        {
            foreach (var f in FeedsFilterRegistry.INSTANCE.ScopeFilters)
            {
                filterManager.AddFilterStatus(f, f.IsEnabledByDefault);
            }
            foreach (var f in FeedsFilterRegistry.INSTANCE.InclusionFilters)
            {

                filterManager.AddFilterStatus(f, f.IsEnabledByDefault);
            }
            foreach (var f in FeedsFilterRegistry.INSTANCE.ExclusionFilters)
            {
                filterManager.AddFilterStatus(f, f.IsEnabledByDefault);

            }
        }

        private void AddUIControlForScopeButtonAll(List<ItemViewerFilter> filters)
        {
            // "All" starts checked only when no scope filter is enabled by default. With three
            // scope filters where only the second defaults to enabled, it is false and that
            // filter's radio starts checked instead.
            Boolean isAllSelected = true;
            foreach (ItemViewerFilter filter in filters)
                if (filter.IsEnabledByDefault)
                    isAllSelected = false;

            StackPanel filterPanel = new StackPanel();
            filterPanel.Orientation = Orientation.Horizontal;
            {
                // No GroupName is set, so WPF groups this radio with every other radio whose
                // parent is FilterPanel. That includes the per-scope radios, making them mutually
                // exclusive.
                RadioButton ctrl = new RadioButton()
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    IsChecked = new Boolean?(isAllSelected)
                };
                ctrl.Checked += new RoutedEventHandler(OnAllButtonChecked);
                Label lblC = new Label();
                lblC.Content = FeedsResources.LabelFilterAll;
                lblC.Margin = new Thickness(1, 0, 1, 1);
                ctrl.Content = lblC;
                FilterPanel.Children.Add(ctrl);
            }
        }

        private void SortFiltersOnLabel(List<ItemViewerFilter> filters)
        {
            if (filters == null)
                return;
            filters.Sort(delegate(ItemViewerFilter filter1, ItemViewerFilter filter2)
            {
                // A null on either side compares as equal. Otherwise the comparison is a
                // culture-sensitive string comparison of Name.
                if ((filter1 == null) || (filter2 == null))
                    return 0;
                return filter1.Name.CompareTo(filter2.Name);
            }
            );
        }

        private void AddUIControlsForFilters(List<ItemViewerFilter> filters)
        {
            foreach (ItemViewerFilter filter in filters)
            {

                StackPanel filterPanel = new StackPanel();
                filterPanel.Orientation = Orientation.Horizontal;
                Control ctrl = CreateUIControlForFilter(filter);
                Image img = CreateImageForFilter(filter);
                Label lbl = CreateLabelForFilter(filter);

                // CreateUIControlForFilter returns null for any group other than display, hide or
                // scope, and those filters get no row.
                if (ctrl != null)
                {
                    if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
                    {
                        // Scope radios go straight into FilterPanel so they share a parent, and so
                        // a radio group, with the "All" button. Their label is already their
                        // Content.
                        FilterPanel.Children.Add(ctrl);
                    }
                    else
                    {
                        // A display or hide row is laid out horizontally as a checkbox, then an
                        // optional 16x16 icon, then the name label.
                        filterPanel.Children.Add(ctrl);
                        if (img != null)
                        {
                            img.Width = 16;
                            img.Height = 16;
                            filterPanel.Children.Add(img);
                        }
                        filterPanel.Children.Add(lbl);
                        FilterPanel.Children.Add(filterPanel);
                    }
                }
            }

        }


        private Control CreateUIControlForFilter(ItemViewerFilter filter)
        {
            // Display and hide filters get a checkbox, and scope filters get a radio button. Both
            // carry the filter in Tag for the handlers.
            if (filter.Group == ItemViewerFilter.GROUP_DISPLAY || filter.Group == ItemViewerFilter.GROUP_HIDE)
            {

                CheckBox ctrl = new CheckBox()
                {
                    Margin = new Thickness(7, 4, 3, 0),
                    IsChecked = new Boolean?(filter.IsEnabledByDefault),
                    Tag = filter
                };
                ctrl.Checked += new RoutedEventHandler(OnFilterChecked);
                ctrl.Unchecked += new RoutedEventHandler(OnFilterUnchecked);
                return ctrl;
            }
            else if (filter.Group == ItemViewerFilter.GROUP_SCOPE)
            {
                RadioButton ctrl = new RadioButton()
                {
                    Content = CreateLabelForFilter(filter),
                    Margin = new Thickness(6, 0, 0, 0),
                    IsChecked = new Boolean?(filter.IsEnabledByDefault),
                    Tag = filter
                };
                ctrl.Checked += new RoutedEventHandler(OnScopeFilterSelectionChange);
                return ctrl;
            }
            return null;
        }

        private Image CreateImageForFilter(ItemViewerFilter filter)
        {
            // Returns null when the image pool has no source for the filter's ImageUri, and the
            // row is then built without an icon.
            ImageSource imgSource = FeedImagePool.GetImageSource(filter.ImageUri);
            Image img = new Image();
            if (imgSource != null)
            {
                img.Source = imgSource;
                img.Height = 16;
                img.Width = 16;
                img.Margin = new Thickness(4, 0, 2, 1);
                return img;
            }
            return null;
        }

        private Label CreateLabelForFilter(ItemViewerFilter filter)
        {

            Label lbl = new Label();
            lbl.Content = filter.Name;
            lbl.Margin = new Thickness(1, 0, 1, 0);
            return lbl;
        }

        private ItemViewerFilter CreateSearchTextFilter()
        {
            TextToSearchFilter filter = new TextToSearchFilter();
            filter.SearchText = string.Empty;
            // Uses the same id that initFilters looks up. It is an exclusion filter, disabled by
            // default; delayTimer_Tick enables it only for non-empty search text.
            ItemViewerFilter ctrl = new ItemViewerFilter(filter, "com.ibm.team.feed.ui.internal.itemview.SearchTextFilter", FeedsResources.SearchFilterText, ItemViewerFilter.GROUP_SEARCH, false, null)
            {
                IsExclusionFilter = true,
                IsEnabledByDefault = false
            };
            return ctrl;
        }

        private void OnFilterChecked(object sender, RoutedEventArgs e)
        {
            // The handler does nothing unless the sender is a CheckBox whose Tag holds an
            // ItemViewerFilter.
            if (!(sender is CheckBox))
                return;
            CheckBox ctrl = sender as CheckBox;
            if (ctrl.Tag == null || !(ctrl.Tag is ItemViewerFilter))
                return;
            ItemViewerFilter f = (ItemViewerFilter)ctrl.Tag;

            // Every toggle enables the filter, re-applies the whole filter manager and refreshes
            // the viewer.
            filterManager.EnableFilter(f, true);
            filterManager.ApplyFilter();
            RefreshView();
        }

        private void OnScopeFilterSelectionChange(object sender, RoutedEventArgs e)
        {
            if (!(sender is RadioButton))
                return;
            RadioButton ctrl = sender as RadioButton;
            if (ctrl.Tag == null || !(ctrl.Tag is ItemViewerFilter))
                return;

            ItemViewerFilter f = (ItemViewerFilter)ctrl.Tag;
            // Enables the selected scope filter (matched with Equals) and disables all the others.
            foreach (var scopeFilter in scopeLevelFilters)
            {
                if (scopeFilter.Equals(f))
                    filterManager.EnableFilter(scopeFilter, true);
                else
                    filterManager.EnableFilter(scopeFilter, false);
            }
            filterManager.ApplyFilter();
            RefreshView();
        }

        private void OnAllButtonChecked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                // "All" disables every scope filter before re-applying.
                foreach (var scopeFilter in scopeLevelFilters)
                {
                    filterManager.EnableFilter(scopeFilter, false);
                }
                filterManager.ApplyFilter();
                RefreshView();
            }
        }

        private void OnFilterUnchecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox))
                return;
            CheckBox ctrl = sender as CheckBox;
            if (ctrl.Tag == null || !(ctrl.Tag is ItemViewerFilter))
                return;
            ItemViewerFilter f = (ItemViewerFilter)ctrl.Tag;

            filterManager.EnableFilter(f, false);
            filterManager.ApplyFilter();
            RefreshView();
        }

        /// <summary>
        /// event handler
        /// </summary>
        private void OnChannelRemoved(object sender, ChannelEventArgs e)
        {
            // Acts only when the removed channel is the one on display. The viewer is disposed and
            // the channel cleared under the same lock LoadFeed uses.
            if (fChannel != null && fChannel.Equals(e.Channel))
            {
                lock (lockobject)
                {
                    itemviewer.Dispose();
                    fChannel = null;
                }
            }
        }

        public Uri Icon
        {
            get { return FeedImagePool.GetImageUri(FeedImagePool.NEWS_ICON); }
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping makes the tick fire once per burst of typing.
            delayTimer.Stop();
            string oldSearchText = tbox_search.Text;
            ((TextToSearchFilter)textFilter.Filter).SearchText = tbox_search.Text;
            if (filterManager == null)
                return;
            // Empty text disables the search filter, and any other text enables it. Typing "rss"
            // enables it, and clearing the box disables it again.
            if (!String.IsNullOrEmpty(oldSearchText))
                filterManager.AddFilterStatus(textFilter, true);
            else
                filterManager.AddFilterStatus(textFilter, false);
            filterManager.ApplyFilter();
            RefreshView();
        }

        private void OnTextChange(object sender, TextChangedEventArgs e)
        {
            if (!delayTimer.IsEnabled)
            {
                delayTimer.Start();
            }
            else
            {
                // Stop followed by Start restarts the full 700 ms interval.
                delayTimer.Stop();
                delayTimer.Start();
            }
        }

        public void ApplyFilter()
        {
            // Callers can re-run filtering from outside. The view is refreshed even when no
            // channel has been loaded.
            if (filterManager != null)
                filterManager.ApplyFilter();
            RefreshView();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region INotifyPropertyChanged

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// OnRefreshClick
        /// 
        /// The user manually refreshed the feed   UI-flow: refresh & update 
        /// 
        /// </summary>
        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Does nothing when no channel is loaded, for example after the displayed channel was
            // removed.
            if (fChannel != null)
                FeedHelper.RefreshFeed(fChannel);
        }

        /// <summary>
        /// OnMarkAllReadClick
        /// 
        /// It Mark all the news from fChannel as read
        /// 
        /// E-1: fChannel equals null? If there is no active feed, nothing is marked.
        /// 
        /// </summary>
        private void OnMarkAllReadClick(object sender, RoutedEventArgs e)
        {
            if (fChannel != null)
                FeedHelper.MarkAllNewsRead(fChannel);
            // Filters are re-applied after marking, but without the RefreshView call that the
            // filter handlers make.
            if (filterManager != null)
                filterManager.ApplyFilter();
        }
    }
}
