/*
 * A WPF control that shows one dashboard section's feed entries, taken from a
 * FeedListViewDataModel, and keeps them current on a timer. LoadData or Refresh passes FetchResult
 * to a shared OperationRunner, which fills the model's FeedInputs, and names UpdateView as the
 * callback. UpdateView copies those entries into the bound FeedViewInputs, or switches to
 * InitialPage when the model asks for it, and then schedules the next run from the model's
 * RefreshInterval. The busy state goes to the parent expander through the delegate given to
 * SetControlStatusChangeDelegate. Double-clicks open news items, and UpdateSectionPreferences
 * writes the model's channels, filters and section settings into the section's stored preference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.themes;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.feeds.teamdashboard
{
    /// <summary>
    /// Interaction logic for FeedListSectionView.xaml
    /// </summary>
    public partial class FeedListSectionView : UserControl, IExpanderEmbeddedControl
    {
        /// <summary>
        /// One runner serves both immediate and scheduled refreshes; RefreshData and
        /// ScheduleNextRefresh cancel whatever it can still cancel before queuing new work.
        /// </summary>
        private readonly OperationRunner<object, object> runner;

        /// <summary>
        /// True while Content holds InitialPage, so ShowInitialPage and ShowResultPage swap Content
        /// only when the page really changes.
        /// </summary>
        private bool showingInitialPage = false;

        /// <summary>
        /// Stays null until SetControlStatusChangeDelegate is called; until then SetBusy does
        /// nothing.
        /// </summary>
        private DynamicContentExpanderItem.SetEmbeddedControlStatus statusChangeDelegate;

        
        /// <summary>
        /// This is the list box's DataContext; each successful UpdateView clears it and refills it
        /// from DataModel.FeedInputs.
        /// </summary>
        public ObservableCollection<FeedListViewInput> FeedViewInputs;

        public FeedListSectionView(FeedListViewDataModel data)
        {
            InitializeComponent();
            // The brushes are static, so each new instance replaces them for every instance with
            // the current theme colors.
            FontDarkBlue = (SolidColorBrush)ThemeColorProvider.GetThemedColor("VizSurfaceSteelBlueDarkKey").Brush;
            FontWindowText = (SolidColorBrush)ThemeColorProvider.GetThemedColor("WindowTextKey").Brush;
            FeedViewInputs = new ObservableCollection<FeedListViewInput>();
            this.DataModel = data;
            FeedEntriesListBox.DataContext = FeedViewInputs;
            runner =
           new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, FeedsResources.Loading_DashBoard));
            // After construction, a project area status change on the shared mediator updates this
            // section's model channels.
            TeamDashboardEventMediator.Instance.TeamDashboardProjectAreaStatusChanged += OnTeamDashboardProjectAreaStatusChanged;
        }

        public FeedListViewDataModel DataModel { get; private set; }

        public UserControl InitialPage { get; set; }

        public bool ShowingInitialPage
        {
            get { return showingInitialPage; }
        }

        public AbstractExpanderItem ParentExpanderItem { get; set; }

        #region section methods

        

        /// <summary>
        /// Initialize the section with input data.
        /// </summary>
        public void LoadData()
        {
            // Channels, filters and the model's ShowInitialPage flag must be set before the first
            // fetch reads them.
            DataModel.InitializeChannelsandFilters();
            RefreshData();
        }

        public void Refresh()
        {
            RefreshData();
        }

        public void CollapseContent()
        {
            // nothing special to do
        }

        public void ExpandContent()
        {
            // nothing special to do
        }

        public void RefreshFromCachedData()
        {
        }

        public void SetControlStatusChangeDelegate(DynamicContentExpanderItem.SetEmbeddedControlStatus statusDelegate)
        {
            statusChangeDelegate = statusDelegate;
        }

        public void UpdatePreference(bool isUpdateChildrenTrue)
        {
            // UpdatePreference on its own uses the expander set in ParentExpanderItem.
            UpdateSectionPreferences(ParentExpanderItem, this, isUpdateChildrenTrue);
        }

        #endregion

        #region refresh data

        private void RefreshData()
        {
            // A manual refresh replaces any refresh still pending, rather than running next to it.
            if (runner.CanCancel)
            {
                runner.Cancel();
            }

            runner.Run(FetchResult, null, UpdateView);
        }

        private void ScheduleNextRefresh()
        {
            // schedule a fresh
            if (runner.CanCancel)
            {
                runner.Cancel();
            }

            // Times 60 to convert from minutes to seconds, and 1000 to convert from seconds to ms
            var delay = DataModel.RefreshInterval * 60 * 1000;

            // For example, the model starts with RefreshInterval 1, giving 60000 ms; after the
            // first result page it is 3, giving 180000 ms.
            runner.Schedule(delay, FetchResult, null, UpdateView);
        }

        /// <summary>
        /// Runs under the runner and only fills DataModel.FeedInputs; it returns null, so
        /// UpdateView reads the model directly instead of its result argument.
        /// </summary>
        private List<ResultSetDTO> FetchResult(object input, IProgressMonitor monitor)
        {
            SetBusy(true);
            DataModel.PopulateFeedEntriesFromChannels();            
            return null;
        }

        /// <summary>
        /// Every path ends in ScheduleNextRefresh, so a cancelled, failed or throwing update still
        /// keeps the refresh cycle going.
        /// </summary>
        private void UpdateView(object input, object result, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to fetch data for event: " + error);
                }
                SetBusy(false);
                ScheduleNextRefresh();
                return;
            }
          
            try
            {
                FeedViewInputs.Clear();

                // When the initial page is chosen, FeedViewInputs has just been cleared, so the
                // list stays empty behind it.
                if (DataModel.ShowInitialPage)
                {
                    ShowInitialPage();
                }
                else
                {
                    foreach (FeedListViewInput input1 in DataModel.FeedInputs)
                    {
                        FeedViewInputs.Add(input1);
                    }
                    ShowResultPage();
                }
            } 
            catch(Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Exception while updating data : "+e);
                // update fails, wait for next trial.
            }

            // Also reached after the catch above, so a failed update clears the busy state and
            // retries at the next interval.
            SetBusy(false);
            ScheduleNextRefresh();
        }

        private void ShowInitialPage()
        {
            if (!showingInitialPage)
            {
                Content = InitialPage;
                showingInitialPage = true;                
            }
        }

        private void ShowResultPage()
        {
            if (showingInitialPage)
            {
                // Puts the result grid back as Content and lowers the refresh rate from the
                // 1-minute start value set by the model constructor.
                Content = EventViewGrid;
                showingInitialPage = false;

                //After the data is loaded continue normal refresh interval
                //We dont want to retain the initial 1 min refresh interval
                DataModel.RefreshInterval = 3;                
            }        
        }
        

        private void SetBusy(bool isBusy)
        {
            if (statusChangeDelegate != null)
            {
                statusChangeDelegate.Invoke(isBusy);
            }
        }

        #endregion

        //Do not open the news item if the current user has been deleted  
        private bool CanOpenNewsitem(NewsItem item, String repositoryUrl) {
            // Items whose category is in the feed manager's skip list are never opened through
            // their own item link.
            if(FeedManager.getDefault().SkipItemCategories.Contains(item.getCategory())) {
                return false;
            }
            return CanOpenNewsitem(item.getLink(), repositoryUrl);
        }

        /// <summary>
        /// Returns false when url matches repositoryUrl followed by the contributor path template,
        /// with the last segment as the variable; any other link returns true. The Uri constructor
        /// throws on a malformed or relative string, and the caller does not catch it.
        /// </summary>
        private bool CanOpenNewsitem(String url, String repositoryUrl) {
            Uri linkUri = new Uri(url);
            Uri repositoryUri = new Uri(repositoryUrl);
            UriTemplate template = new UriTemplate("resource/itemName/com.ibm.team.repository.Contributor/{$user}");

            UriTemplateMatch match = template.Match(repositoryUri, linkUri);
            if (match != null)
            {
                return false;
            }        
            return true;
        }

        #region event handling

        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs RefreshData synchronously on the control's own dispatcher thread, whatever
            // thread raised the event.
            if(Dispatcher != null) {
                Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)RefreshData);
            }
        }
        #endregion   

        #region opening a news item in the browser

        /// <summary>
        /// Only a double-click that lands on a ListBoxItem acts, and it uses the current selection
        /// rather than the clicked element.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // No gesture on item action when not clicked on an item
            if (EventUtil.getSourceListViewItem<ListBoxItem>(e) == null)
            {
                return;
            }

            FeedListViewInput item = FeedEntriesListBox.SelectedItem as FeedListViewInput;
            if (item == null)
            {
                e.Handled = true;
                return;
            }

            // The item is marked read before either open path is tried.
            item.MarkRead(true);          
            // RepositoryId is passed as the repository URL, so it must parse as an absolute URI
            // for CanOpenNewsitem.
            if (CanOpenNewsitem(item.NewsItemObject, item.RepositoryId))
            {
                VisualStudioFeedsUtils.OpenItem(item.NewsItemObject, item.RepositoryId);

            }
            else 
            {
                // The fallback opens the feed link and not the news item.
                VisualStudioFeedsUtils.OpenItem(item.FeedLink);
            }
        }

        #endregion

        #region Listening to project area changes
        /// <summary>
        /// Refreshes no data itself; clearing ShowInitialPage makes the next UpdateView show the
        /// result page, whether that run is scheduled or manual.
        /// </summary>
        void OnTeamDashboardProjectAreaStatusChanged(object sender, EventArgs e)
        {
               RTCTrace.Msg(TraceLevel.Verbose, "refreshing data on project area state change ");
               DataModel.UpdateChannelsOnProjectAreaChange();
               DataModel.ShowInitialPage = false;
        }

        private void RefreshInThread()
        {
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher != null)
            {
                // Uses the dispatcher of the calling thread, not the control's, so RefreshData
                // runs on whichever thread calls this.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)RefreshData);
            }
        }

        #endregion

        public static SolidColorBrush FontDarkBlue;
        public static SolidColorBrush FontWindowText;

        /// <summary>
        /// Does nothing when the persistence manager has no preference for the expander. When
        /// isUpdateChildrenTrue, the child entries are rebuilt from the model before the section
        /// values are written; the section values are written and saved in both cases.
        /// </summary>
        public static void UpdateSectionPreferences(AbstractExpanderItem expander, FeedListSectionView view, bool isUpdateChildrenTrue)
        {
            FeedListViewDataModel model = view.DataModel;
            TeamDashboardPersistenceManager persistenceManager = TeamDashboardPersistenceManager.Instance;
            UserPreference userPreference = persistenceManager.GetPreferenceForSection(expander);
            if (userPreference == null)
            {
                return;
            }
            if (isUpdateChildrenTrue)
            {
                userPreference.Clear();
                // One counter numbers all children in sequence: with 2 channels, 1 show filter, no
                // hide filters and 1 scope filter, the orders are 1 and 2 for channels, 3 for show
                // and 4 for scope.
                int count = 1;
                //Adding persisting data to item table.
                foreach (ChannelWrapper channel in model.GetCurrentChannels())
                {
                    // Only selected channels are stored, because GetCurrentChannels skips
                    // unselected ones.
                    UserPreference entry = new UserPreference("newschannel");
                    entry.Put("repository", channel.ChannelInfo.Info.RepositoryId);      
                    entry.Put("projectAreaUUID", channel.ChannelInfo.Info.ProjectAreaId); 
                    entry.Put("URL", channel.ChannelInfo.getUrl());  
                    entry.Put("order", count.ToString());
                    count++;
                    userPreference.AddChildPreference(entry);
                 }

                foreach (ItemViewerFilter filter in model.ShowFilters)
                {
                    UserPreference entry = new UserPreference("newsfilter");
                    entry.Put("filterid", filter.Id);
                    entry.Put("filtertype", "showtype");
                    // The boolean is stored as its ToString text, "True" or "False".
                    entry.Put("filterstatus", model.IsFilterEnabled(filter).ToString());
                    entry.Put("order", count.ToString());
                    count++;
                    userPreference.AddChildPreference(entry);

                }
                foreach (ItemViewerFilter filter in model.HideFilters)
                {
                    UserPreference entry = new UserPreference("newsfilter");
                    entry.Put("filterid", filter.Id);
                    entry.Put("filtertype", "excludetype");
                    entry.Put("filterstatus", model.IsFilterEnabled(filter).ToString());
                    entry.Put("order", count.ToString());                 
                    count++;
                    userPreference.AddChildPreference(entry);

                }
                foreach (ItemViewerFilter filter in model.ScopeFilters)
                {
                    UserPreference entry = new UserPreference("newsfilter");
                    entry.Put("filterid", filter.Id);
                    entry.Put("filtertype", "scopetype");
                    entry.Put("filterstatus", model.IsFilterEnabled(filter).ToString());
                    entry.Put("order", count.ToString());
                    count++;
                    userPreference.AddChildPreference(entry);                 
                }
            }
            //Update Section Preferences
            userPreference.Put("name", expander.Name);
            // Stores the model's current value, which is 1 before the first result page and 3
            // after it.
            userPreference.Put("refreshInterval",
                model.RefreshInterval.ToString());
            userPreference.Put("priority", expander.Priority.ToString());
            userPreference.Put("visibility",
                expander.SectionVisible.ToString());
            userPreference.Put("expanded", expander.Expanded.ToString());
            userPreference.Put("relationship",
                model.ShowRelationship.ToString());

            persistenceManager.UpdatePreferences();
        }

    }

    /// <summary>
    /// Template selector for the ListBoxItemTemplate for the feed list box.
    /// There are two kinds of items in the list -> items that have relationship view and items that do not.
    /// </summary>
    public class TeamDashboardEventsSectionViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ListItemNodeDataTemplate { get; set; }
        public DataTemplate RelationlNodeDataTemplate { get; set; }

        /// <summary>
        /// Returns the relation template only for a FeedListViewInput whose ShowRelation is true;
        /// any other item, null included, gets the plain list template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FeedListViewInput)
            {
                FeedListViewInput model = item as FeedListViewInput;
                if (model.ShowRelation)
                {
                    return RelationlNodeDataTemplate;
                }
            }
            return ListItemNodeDataTemplate;
        }
    }
}
