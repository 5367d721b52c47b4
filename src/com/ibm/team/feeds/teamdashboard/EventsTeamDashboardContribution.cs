/*
 * Builds the event-feed sections of a team dashboard from stored user preferences, and writes each
 * section's state back to them. The constructor subscribes two handlers to mediator events. On
 * dashboard load, one handler builds the event-log section, from the first stored event-log
 * preference or from defaults, followed by one section per stored event preference. The other
 * handler builds a new event section on request and stores it right away. Every section is put
 * together the same way: a data model, a list view, an expander item with a menu of controls, and
 * a configure handler that also backs the view's initial page. The string constants are the keys
 * and child types of the preference tree; the same names are read by the GetPersisted methods and
 * written by UpdateSectionPreferences.
 */
using System.Collections.Generic;

using com.ibm.team.feeds.handlers;
using com.ibm.team.feeds.resources;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.usercontrols.expander;

using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.teamdashboard;
using com.ibm.team.process.ui.teamdashboard.events;

using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.impl;
using System.Diagnostics;

namespace com.ibm.team.feeds.teamdashboard
{
    //Handler to create Team Dashboard feed views panel for predefined and user persisted event sections.
    public class EventsTeamDashboardContribution
    {
        /// <summary>
        /// Keys of the scalar values stored on a section's preference node, plus the keys stored on
        /// each channel child node (repository, project area, URL).
        /// </summary>
        public const string NAME = "name";
        public const string REFRESH_INTERVAL = "refreshInterval";
        public const string PRIORITY = "priority";
        public const string VISIBILITY = "visibility";
        public const string EXPANDED = "expanded";
        public const string RELATIONSHIP = "relationship";
        public const string NEWSCHANNEL = "newschannel";
        public const string REPOSITORY = "repository";
        public const string PROJECT_AREA_UUID = "projectAreaUUID";
        public const string URL = "URL";

        /// <summary>
        /// Child node type and keys for filters. The type value is one of the three FILTER_TYPE_*
        /// strings, chosen by the list the filter came from: show, exclude or scope.
        /// </summary>
        public const string NEWSFILTER = "newsfilter";
        public const string FILTER_ID = "filterid";
        public const string FILTER_STATUS = "filterstatus";
        public const string FILTER_TYPE = "filtertype";
        public const string FILTER_TYPE_SCOPE = "scopetype";
        public const string FILTER_TYPE_SHOW = "showtype";
        public const string FILTER_TYPE_EXCLUDE = "excludetype";

        /// <summary>
        /// Written on every channel and filter child as a running number that continues across
        /// kinds. For example, two channels and one show filter get 1, 2 and 3.
        /// </summary>
        public const string ORDER = "order";

        /// <summary>
        /// Fallback interval, used when the stored value is missing or cannot be parsed as an
        /// integer.
        /// </summary>
        private const int DEFAULT_REFRESH_INTERVAL = 5;
        /// <summary>
        /// Supplies the id of each newly created preference node, post-incremented, so the first
        /// new node gets "1" and the next "2". Being static, the sequence is shared by all
        /// instances.
        /// </summary>
        private static int counter = 1;

        /// <summary>
        /// Each instance adds its own subscription to both mediator events, so a second instance
        /// would contribute its sections a second time.
        /// </summary>
        public EventsTeamDashboardContribution()
        {
            //load the predefined event log section
            ProcessUIEventMediator.DefaultInstance
                .TeamDashboardLoaded += new ExpanderChildrenComputer.GetContributedSections(OnTeamDashboardLoaded);
            //add new menu item to create new event section
            TeamDashboardEventMediator.Instance.AddNewEventSection += new ExpanderChildrenComputer.GetContributedSections(OnCreateNewEventSection);
        }

        /// <summary>
        /// Builds the event-log section first and the persisted sections after it, so the event-log
        /// section comes first in the returned list. Done sits in finally, so it runs even when a
        /// step throws.
        /// </summary>
        private List<AbstractExpanderItem> OnTeamDashboardLoaded(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            List<AbstractExpanderItem> contributions = new List<AbstractExpanderItem>();
            try
            {
                // Create a default section
                CreatePredefinedEventLogSection(contributions, new SubProgressMonitor(monitor, 40));
                monitor.Worked(30);

                ProgressMonitorUtil.CheckCancel(monitor);
                // Create a persisted section
                CreatePersistedEventSections(contributions, new SubProgressMonitor(monitor, 40));
                ProgressMonitorUtil.CheckCancel(monitor);

                monitor.Worked(30);
            }
            finally
            {
                monitor.Done();
            }

            return contributions;
        }

        // Method creates default feed panel based on the user's preferences
        private void CreatePredefinedEventLogSection(List<AbstractExpanderItem> contributions, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);
            try
            {
                TeamDashboardPersistenceManager manager = TeamDashboardPersistenceManager.Instance;
                UserPreference[] preferences = manager.GetPreferencesOfType(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT_LOG);

                UserPreference node = null;
                if (preferences != null && preferences.Length > 0)
                {
                    node = preferences[0];
                }

                if (node != null)
                {
                    //create feed listview with persisted properties and filters
                    String refreshIntervalString = node.Get(EventsTeamDashboardContribution.REFRESH_INTERVAL);
                    String visibilityString = node.Get(EventsTeamDashboardContribution.VISIBILITY);
                    String expandedString = node.Get(EventsTeamDashboardContribution.EXPANDED);
                    // True only when the stored value equals "true", ignoring case. For example,
                    // "True" gives true, while a missing value, "" or "yes" gives false. The same
                    // parsing is used for the expanded and visibility values below.
                    bool isShowRelationshipEnabled = String.IsNullOrEmpty(node.Get(EventsTeamDashboardContribution.RELATIONSHIP)) ? false : node.Get(EventsTeamDashboardContribution.RELATIONSHIP).Equals("true", StringComparison.InvariantCultureIgnoreCase);

                    int refreshInterval;
                    // TryParse fails on null, empty or non-numeric text, so "abc" becomes 5. A
                    // stored "0" parses and is kept as 0.
                    if (!int.TryParse(refreshIntervalString, out refreshInterval))
                    {
                        refreshInterval = DEFAULT_REFRESH_INTERVAL;
                    }

                    List<PersistedEventChannelInfo> channelInfoList = GetPersistedChannelInfofromPreference(node);
                    List<PersistedFilterOptionsInfo> filterInfoList = GetPersistedFilterInfofromPreference(node);
                    // The last argument is false for the event-log section and true for user event
                    // sections.
                    FeedListViewDataModel dataModel = new FeedListViewDataModel(refreshInterval, channelInfoList, filterInfoList, false);
                    dataModel.ShowRelationship = isShowRelationshipEnabled;
                    FeedListSectionView view = new FeedListSectionView(dataModel);

                    monitor.Worked(10);

                    List<System.Windows.Controls.Control> specilControls = new List<System.Windows.Controls.Control>();
                    // The controls list is passed in while still empty and is filled further down.
                    // The priority here is 8; persisted sections default to 10 and new ones use
                    // 15.
                    DynamicContentExpanderItem expander = new DynamicContentExpanderItem(FeedsResources.TeamDashboard_Eventlogtitle, specilControls, view, true, 8);

                    ProgressMonitorUtil.CheckCancel(monitor);
                    // register a handler
                    RoutedUICommand configureCommand = new RoutedUICommand();
                    // The one handler serves both the initial page and the Configure menu item, so
                    // both open the same configuration for this view and expander.
                    ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(expander, view, configureCommand);

                    view.InitialPage = new FeedListSectionInitialPage(configHandler, dataModel);
                    view.ParentExpanderItem = expander;

                    monitor.Worked(60);

                    // Menu order: show relationship, separator, refresh, separator, configure. The
                    // event-log section gets no delete item, unlike user event sections.
                    specilControls.Add(CreateShowRelationshipSectionMenuItem(expander, view, isShowRelationshipEnabled));
                    specilControls.Add(new Separator());
                    specilControls.Add(CreateRefreshSectionMenuItem(view));
                    specilControls.Add(new Separator());
                    specilControls.Add(CreateConfigureSectionMenuItem(configHandler));
                    ProgressMonitorUtil.CheckCancel(monitor);

                    expander.MenuVisible = Visibility.Visible;
                    // A missing expanded or visibility value counts as false, so a stored node
                    // without these keys loads collapsed and hidden.
                    expander.Expanded = string.IsNullOrEmpty(expandedString) ? false : expandedString.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                    expander.SectionVisible = string.IsNullOrEmpty(visibilityString) ? false : visibilityString.Equals("true", StringComparison.InvariantCultureIgnoreCase);

                    contributions.Add(expander);
                    // The node read from the store is registered in the cache against this
                    // expander rather than being rewritten.
                    UpdateSectionPreferenceInCache(expander, node);
                }
                else
                {
                    //fill feed list with default datamodel and preferences

                    FeedListViewDataModel dataModel = new FeedListViewDataModel(DEFAULT_REFRESH_INTERVAL, false);
                    dataModel.ShowRelationship = false;
                    FeedListSectionView view = new FeedListSectionView(dataModel);

                    monitor.Worked(10);

                    List<System.Windows.Controls.Control> specilControls = new List<System.Windows.Controls.Control>();
                    DynamicContentExpanderItem expander = new DynamicContentExpanderItem(FeedsResources.TeamDashboard_Eventlogtitle, specilControls, view, true, 8);

                    ProgressMonitorUtil.CheckCancel(monitor);
                    // register a handler
                    RoutedUICommand configureCommand = new RoutedUICommand();
                    ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(expander, view, configureCommand);

                    view.InitialPage = new FeedListSectionInitialPage(configHandler, dataModel);
                    view.ParentExpanderItem = expander;

                    monitor.Worked(60);

                    specilControls.Add(CreateShowRelationshipSectionMenuItem(expander, view, false));
                    specilControls.Add(new Separator());
                    specilControls.Add(CreateRefreshSectionMenuItem(view));
                    specilControls.Add(new Separator());
                    specilControls.Add(CreateConfigureSectionMenuItem(configHandler));
                    ProgressMonitorUtil.CheckCancel(monitor);

                    expander.MenuVisible = Visibility.Visible;
                    expander.Expanded = true;
                    expander.SectionVisible = true;

                    contributions.Add(expander);
                    // persisted=false with the channel/filter flag set, so channels, filters and
                    // scalar values are all written for the default section.
                    UpdateSectionPreferences(expander, view, false, true);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        // Method create persisted feed panels based the user's preferences
        private void CreatePersistedEventSections(List<AbstractExpanderItem> contributions, IProgressMonitor monitor)
        {
            // Unlike the event-log builder, this has no try/finally around the monitor. A failure
            // while reading preferences propagates to OnTeamDashboardLoaded, whose finally ends
            // its own monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);

            TeamDashboardPersistenceManager manager = TeamDashboardPersistenceManager.Instance;
            UserPreference[] preferences = manager.GetPreferencesOfType(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT);

            monitor.Worked(10);

            if (preferences != null)
            {
                int workedTicks = 10;
                // Splits 90 units evenly over the sections with integer division; 4 preferences
                // give 22 each. The zero-length guard avoids dividing by zero, and then the loop
                // body never runs.
                int remainingWork = (preferences.Length == 0) ? 0 : (90 / preferences.Length);
                foreach (UserPreference node in preferences)
                {
                    String sectionName = node.Get(EventsTeamDashboardContribution.NAME);
                    String refreshIntervalString = node.Get(EventsTeamDashboardContribution.REFRESH_INTERVAL);
                    String priorityString = node.Get(EventsTeamDashboardContribution.PRIORITY);
                    String visibilityString = node.Get(EventsTeamDashboardContribution.VISIBILITY);
                    String expandedString = node.Get(EventsTeamDashboardContribution.EXPANDED);
                    bool isShowRelationshipEnabled = String.IsNullOrEmpty(node.Get(EventsTeamDashboardContribution.RELATIONSHIP)) ? false : node.Get(EventsTeamDashboardContribution.RELATIONSHIP).Equals("true", StringComparison.InvariantCultureIgnoreCase);

                    int refreshInterval, priority;
                    bool isReferesh = int.TryParse(refreshIntervalString, out refreshInterval);
                    if (!isReferesh)
                    {
                        refreshInterval = DEFAULT_REFRESH_INTERVAL;
                    }

                    // A missing or unparseable priority becomes 10. This sorts user sections
                    // relative to the event-log section's 8 and the 15 given to new ones.
                    bool isPriority = int.TryParse(priorityString, out priority);
                    if (!isPriority)
                    {
                        priority = 10;
                    }

                    List<PersistedEventChannelInfo> channelInfoList = GetPersistedChannelInfofromPreference(node);
                    List<PersistedFilterOptionsInfo> filterInfoList = GetPersistedFilterInfofromPreference(node);

                    // Each section is built inside its own try, so an exception is traced and only
                    // that section is skipped. Sections already added stay, the remaining
                    // preferences are still processed, and progress is still reported for the
                    // failed one.
                    try
                    {   //create individual feed panels with persisetd properties
                        FeedListViewDataModel dataModel = new FeedListViewDataModel(refreshInterval, channelInfoList, filterInfoList, true);
                        dataModel.ShowRelationship = isShowRelationshipEnabled;
                        FeedListSectionView view = new FeedListSectionView(dataModel);


                        List<System.Windows.Controls.Control> specilControls = new List<System.Windows.Controls.Control>();
                        DynamicContentExpanderItem expander = new DynamicContentExpanderItem(sectionName, specilControls, view, true, priority);
                        // register a handler
                        RoutedUICommand configureCommand = new RoutedUICommand();
                        ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(expander, view, configureCommand);


                        view.InitialPage = new FeedListSectionInitialPage(configHandler, dataModel);
                        view.ParentExpanderItem = expander;

                        specilControls.Add(CreateShowRelationshipSectionMenuItem(expander, view, isShowRelationshipEnabled));
                        specilControls.Add(new Separator());
                        specilControls.Add(CreateRefreshSectionMenuItem(view));
                        // User event sections get a delete item, placed right after refresh, which
                        // the event-log section lacks.
                        specilControls.Add(CreateDeleteSectionMenuItem(expander));
                        specilControls.Add(new Separator());
                        specilControls.Add(CreateConfigureSectionMenuItem(configHandler));

                        expander.MenuVisible = Visibility.Visible;
                        expander.Expanded = string.IsNullOrEmpty(expandedString) ? false : expandedString.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                        expander.SectionVisible = string.IsNullOrEmpty(visibilityString) ? false : visibilityString.Equals("true", StringComparison.InvariantCultureIgnoreCase);

                        contributions.Add(expander);
                        UpdateSectionPreferenceInCache(expander, node);
                    }
                    catch (Exception ex)
                    {
                        // Logged at Info level with the section name and the exception text; no
                        // rethrow.
                        RTCTrace.Msg(TraceLevel.Info, "unable to create section: "+sectionName+":"+ex);
                    }

                    monitor.Worked(workedTicks + remainingWork);
                }
            }
        }

        // Method create refresh button for the feed panel
        private MenuItem CreateRefreshSectionMenuItem(IExpanderEmbeddedControl control)
        {
            RoutedUICommand aCommand = new RoutedUICommand();
            System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
            item.Header = FeedsResources.Title_Refresh;
            item.Command = aCommand;
            item.Icon = FeedImagePool.GetIconImage("refresh.gif");
            RefreshSectionCommandHandler handler = new RefreshSectionCommandHandler(control);
            item.CommandBindings.Add(new CommandBinding(aCommand, handler.CmdExecuted, handler.CmdCanExecute));

            return item;
        }

        // Method create checkbox for showing show relationship button
        private MenuItem CreateShowRelationshipSectionMenuItem(DynamicContentExpanderItem expander, FeedListSectionView view, bool isCheck)
        {
            // The handler provides both the command and its binding. IsChecked starts from the
            // stored or default relationship flag, and IsCheckable lets the item toggle its check
            // state when clicked.
            ShowRelationshipEventSectionCommandHandler handler = new ShowRelationshipEventSectionCommandHandler(expander, view, new RoutedUICommand());
            MenuItem item = new MenuItem
            {
                Header = FeedsResources.TeamDashboard_ShowRelationship,
                Command = handler.Command,

                IsCheckable = true,
                IsChecked = isCheck,
                CommandBindings = {
            handler.Binding
          }
            };
            return item;
        }

        // Method to create delete section
        private MenuItem CreateDeleteSectionMenuItem(AbstractExpanderItem expanderItem)
        {
            RoutedUICommand aCommand = new RoutedUICommand();
            System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
            item.Header = FeedsResources.Delete_Menu;
            item.Command = aCommand;
            item.Icon = FeedImagePool.GetIconImage("delete.gif");
            DeleteSectionHandler handler = new DeleteSectionHandler(expanderItem);
            item.CommandBindings.Add(new CommandBinding(aCommand, handler.CmdExecuted, handler.CmdCanExecute));

            return item;
        }

        // Method create configure button for the feed panel
        private MenuItem CreateConfigureSectionMenuItem(CommandHandler handler)
        {
            MenuItem item = new MenuItem
            {
                Header = FeedsResources.ConfigureSectionActionTitle,
                Command = handler.Command,

                CommandBindings = {
            handler.Binding
          }
            };
            return item;
        }

        // Method gets the channel information persisted in teamdashboard events preferences
        private List<PersistedEventChannelInfo> GetPersistedChannelInfofromPreference(UserPreference node)
        {
            UserPreference[] channelPrefList = node.GetAllChildPreferencesOfType(NEWSCHANNEL);
            List<PersistedEventChannelInfo> channelInfoList = new List<PersistedEventChannelInfo>(channelPrefList.Length);
            foreach (UserPreference channel in channelPrefList)
            {
                String repositoryId = channel.Get(REPOSITORY);
                String projectAreaUUID = channel.Get(PROJECT_AREA_UUID);
                String url = channel.Get(URL);
                if ((!String.IsNullOrEmpty(url)) && (!String.IsNullOrEmpty(repositoryId)))
                {
                    PersistedEventChannelInfo info = new PersistedEventChannelInfo(url, projectAreaUUID, repositoryId);
                    channelInfoList.Add(info);
                }
            }
            return channelInfoList;
        }

        // Method gets the filter information persisted in teamdashboard events preferences
        private List<PersistedFilterOptionsInfo> GetPersistedFilterInfofromPreference(UserPreference node)
        {
            UserPreference[] filterPrefList = node.GetAllChildPreferencesOfType(NEWSFILTER);
            List<PersistedFilterOptionsInfo> filterInfoList = new List<PersistedFilterOptionsInfo>(filterPrefList.Length);
            foreach (UserPreference filter in filterPrefList)
            {
                String filterId = filter.Get(FILTER_ID);
                String filterType = filter.Get(FILTER_TYPE);
                String filterStatus = filter.Get(FILTER_STATUS);
                if ((!String.IsNullOrEmpty(filterId)) && (!String.IsNullOrEmpty(filterType)))
                {
                    PersistedFilterOptionsInfo info = new PersistedFilterOptionsInfo(filterId, filterType, filterStatus);
                    filterInfoList.Add(info);
                }
            }
            return filterInfoList;
        }

        // Method to update the preferences of the section
        public static void UpdateSectionPreferenceInCache(DynamicContentExpanderItem expander, UserPreference preference)
        {
            TeamDashboardPersistenceManager manager = TeamDashboardPersistenceManager.Instance;
            manager.UpdatePreferenceInCache(expander, preference);
        }

        // Method to update the preferences of the section
        public static void UpdateSectionPreferences(DynamicContentExpanderItem expander, FeedListSectionView view, bool persisted, bool ischannelfilterchanged)
        {
            bool isNewPreference = false;

            FeedListViewDataModel dataModel = view.DataModel;

            TeamDashboardPersistenceManager manager = TeamDashboardPersistenceManager.Instance;
            UserPreference node = manager.GetPreferenceForSection(expander);
            if (node == null)
            {
                isNewPreference = true;
                // IsnewsSection false gives an event-log node, true gives an event node; either
                // way the id is the next counter value, such as "3".
                node = (dataModel.IsnewsSection == false ?
                    new UserPreference(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT_LOG, (System.Convert.ToString(counter++))) :
                    new UserPreference(TeamDashboardPersistenceManager.SECTION_TYPE_EVENT, (System.Convert.ToString(counter++))));
            }

            if (ischannelfilterchanged)
            {
                if (!isNewPreference)
                {
                    // Only an existing node is cleared before the channel and filter children are
                    // added again; a new node has nothing to clear.
                    node.Clear();
                }

                int order = 1;

                // Channels are written first, then show, exclude and scope filters, all numbered
                // by the one order counter. For example, 1 channel, 2 show filters and 1 scope
                // filter get orders 1 to 4.
                List<ChannelWrapper> channelList = dataModel.GetCurrentChannels();
                foreach (ChannelWrapper channel in channelList)
                {
                    UserPreference channelpref = new UserPreference(NEWSCHANNEL);
                    channelpref.Put(REPOSITORY, channel.ChannelInfo.Info.RepositoryId);
                    channelpref.Put(PROJECT_AREA_UUID, channel.ChannelInfo.Info.ProjectAreaId);
                    String url = channel.ChannelInfo.getUrl(); 
                                        
                    channelpref.Put(URL, url);
                    channelpref.Put(ORDER, order.ToString());
                    ++order;
                    node.AddChildPreference(channelpref);
                }

                List<ItemViewerFilter> filterList = dataModel.ShowFilters;
                foreach (ItemViewerFilter filter in filterList)
                {
                    UserPreference channelpref = new UserPreference(NEWSFILTER);
                    channelpref.Put(FILTER_ID, filter.Id);
                    channelpref.Put(FILTER_TYPE, FILTER_TYPE_SHOW);
                    // bool.ToString gives "True" or "False".
                    channelpref.Put(FILTER_STATUS, dataModel.IsFilterEnabled(filter).ToString());

                    channelpref.Put(ORDER, order.ToString());
                    ++order;
                    node.AddChildPreference(channelpref);
                }

                List<ItemViewerFilter> excludeFilterList = dataModel.HideFilters;
                foreach (ItemViewerFilter excludeFilter in excludeFilterList)
                {
                    UserPreference channelpref = new UserPreference(NEWSFILTER);
                    channelpref.Put(FILTER_ID, excludeFilter.Id);
                    channelpref.Put(FILTER_TYPE, FILTER_TYPE_EXCLUDE);
                    channelpref.Put(FILTER_STATUS, dataModel.IsFilterEnabled(excludeFilter).ToString());

                    channelpref.Put(ORDER, order.ToString());
                    ++order;
                    node.AddChildPreference(channelpref);
                }

                List<ItemViewerFilter> scopeFilterList = dataModel.ScopeFilters;
                foreach (ItemViewerFilter scopeFilter in scopeFilterList)
                {
                    UserPreference channelpref = new UserPreference(NEWSFILTER);
                    channelpref.Put(FILTER_ID, scopeFilter.Id);
                    channelpref.Put(FILTER_TYPE, FILTER_TYPE_SCOPE);
                    channelpref.Put(FILTER_STATUS, dataModel.IsFilterEnabled(scopeFilter).ToString());

                    channelpref.Put(ORDER, order.ToString());
                    ++order;
                    node.AddChildPreference(channelpref);
                }
            }

            // Always written, even when channels and filters are not. bool values become
            // "True"/"False", which the loaders accept because they compare with "true" ignoring
            // case.
            node.Put(NAME, expander.Name);

            node.Put(REFRESH_INTERVAL, dataModel.RefreshInterval.ToString());
            node.Put(PRIORITY, expander.Priority.ToString());
            node.Put(VISIBILITY, expander.SectionVisible.ToString());
            node.Put(EXPANDED, expander.Expanded.ToString());

            node.Put(RELATIONSHIP, dataModel.ShowRelationship.ToString());

            // A new node goes only into the cache when persisted is true, and is added through
            // AddPreference otherwise. An existing node is already known to the manager, so only
            // UpdatePreferences is called.
            if (isNewPreference)
            {
                if (persisted)
                {
                    manager.UpdatePreferenceInCache(expander, node);
                }
                else
                {
                    manager.AddPreference(expander, node);
                }
            }
            else
            {
                manager.UpdatePreferences();
            }
        }

        // Method to create event section on right click on team dashboard view
        private AbstractExpanderItem CreateNewEventSection(String sectionName, int refreshInterval, int priority, bool isExpanded, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FeedsResources.Loading_DashBoard, 100);

            FeedListViewDataModel dataModel = new FeedListViewDataModel(refreshInterval, null, null, true);
            dataModel.ShowRelationship = false;
            FeedListSectionView view = new FeedListSectionView(dataModel);

            monitor.Worked(10);

            List<System.Windows.Controls.Control> specilControls = new List<System.Windows.Controls.Control>();
            // The priority comes from the caller; OnCreateNewEventSection passes 15.
            DynamicContentExpanderItem expander = new DynamicContentExpanderItem(sectionName, specilControls, view, true, priority);
            // register a handler
            RoutedUICommand configureCommand = new RoutedUICommand();
            ConfigureEventSectionCommandHandler configHandler = new ConfigureEventSectionCommandHandler(expander, view, configureCommand);

            view.InitialPage = new FeedListSectionInitialPage(configHandler, dataModel);
            view.ParentExpanderItem = expander;
            monitor.Worked(50);

            specilControls.Add(CreateShowRelationshipSectionMenuItem(expander, view, false));
            specilControls.Add(new Separator());
            specilControls.Add(CreateRefreshSectionMenuItem(view));
            specilControls.Add(CreateDeleteSectionMenuItem(expander));
            specilControls.Add(new Separator());
            specilControls.Add(CreateConfigureSectionMenuItem(configHandler));

            expander.MenuVisible = Visibility.Visible;
            expander.Expanded = isExpanded;
            expander.SectionVisible = true;
            return expander;
        }
        // Method of delegate to create event section on right click on team dashboard view
        private List<AbstractExpanderItem> OnCreateNewEventSection(IProgressMonitor monitor)
        {
            AbstractExpanderItem expander = CreateNewEventSection(FeedsResources.TeamDashboard_EventSectiontitle, DEFAULT_REFRESH_INTERVAL, 15, true, monitor);

            DynamicContentExpanderItem section = expander as DynamicContentExpanderItem;
            FeedListSectionView view = section.Control as FeedListSectionView;

            // Store new section into preferences store.
            UpdateSectionPreferences(section, view, false, true);
            // Set after storing; the stored EXPANDED value is already "True", since the section
            // was created expanded.
            section.Expanded = true;

            monitor.Done();

            return new List<AbstractExpanderItem> { expander };
        }
    }
}
