/*
 * Hosts the Team Dashboard as expandable sections that are kept in one SectionCollection and laid
 * out by FlexiGrid. On the first Loaded event it builds the sections in a background operation by
 * raising the process UI mediator's dashboard-loaded event. Its completion callback then appends
 * them to the collection and displays them. Adding a query or event section follows the same
 * background-then-callback path, with a delegate that raises the matching dashboard event. Each
 * change to the collection is followed by UpdateShowHideMenuItems, so the checkable visibility
 * menu matches the current sections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.process.ui.teamdashboard.resources;
using com.ibm.team.RTC.NET.diagnostic;
using ExpanderChildrenComputer = com.ibm.team.foundation.ui.ExpanderChildrenComputer;
using AbstractExpanderItem = com.ibm.team.foundation.ui.usercontrols.expander.AbstractExpanderItem;
using SectionCollection = com.ibm.team.foundation.ui.usercontrols.expander.SectionCollection;
using DynamicContentExpanderItem = com.ibm.team.foundation.ui.usercontrols.expander.DynamicContentExpanderItem;
using IExpanderEmbeddedControl = com.ibm.team.foundation.ui.usercontrols.expander.IExpanderEmbeddedControl;
using dbmgr = com.ibm.team.process.ui.teamdashboard.TeamDashboardPersistenceManager;

namespace com.ibm.team.process.ui.teamdashboard.view
{
    /// <summary>
    /// Interaction logic for TeamDashboardUserControl.xaml
    /// </summary>
    public partial class TeamDashboardUserControl
    {
        /// <summary>
        /// File name given to the persistence manager when the control is constructed.
        /// </summary>
        private const string TeamDashboardPreferenceFile = "teamdashboard.prefs";
        /// <summary>
        /// Signature of the work an add-section operation runs: given the shared section provider
        /// and a progress monitor, it returns the new sections or null.
        /// </summary>
        public delegate List<AbstractExpanderItem> DelegateToRaiseAddSectionEvent(
            ExpanderChildrenComputer sectionProvider, IProgressMonitor monitor);

        /// <summary>
        /// Holds every section known to the control. Loaded and added sections are appended,
        /// DeleteSection removes them, and the menu and the expand, collapse and refresh actions
        /// walk it.
        /// </summary>
        private readonly SectionCollection sections;
        public TeamDashboardUserControl.DelegateToRaiseAddSectionEvent NewSectionEvent;
        /// <summary>
        /// Built on this control's Dispatcher and passed to every dashboard event, so that handlers
        /// can build sections for this control.
        /// </summary>
        private readonly ExpanderChildrenComputer sectionProvider;

        public TeamDashboardUserControl()
        {
            InitializeComponent();
            // Must exist before Loaded fires, because the load operation passes this same instance
            // to its callback, which appends to it.
            sections = new SectionCollection();

            // read all the preference files
            TeamDashboardPersistenceManager.CreateInstance(TeamDashboardPreferenceFile);

            // create the section provider.
            sectionProvider = new ExpanderChildrenComputer(Dispatcher);

            // Loaded can fire more than once if the control is re-parented; the handler detaches
            // itself so only one background load appends to the collection, and is attached again
            // only when that load is cancelled or fails.
            this.Loaded += new RoutedEventHandler(OnTeamDashboardUserControlLoaded);
        }

        /// <summary>
        /// Deletes the section from the all the sections data
        /// </summary>
        /// <param name="section"></param>
        public bool DeleteSection(AbstractExpanderItem section)
        {
            // Removes the section from the grid first and then from the collection. The menu is
            // rebuilt even when the collection did not hold the section, and the return value
            // reports only the collection removal.
            FlexiGrid.DeleteSection(section);
            bool removed = sections.Remove(section);
            UpdateShowHideMenuItems();
            return removed;
        }

        private void OnTeamDashboardUserControlLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= new RoutedEventHandler(OnTeamDashboardUserControlLoaded);
            // Progress is shown in the Visual Studio status bar with the loading text.
            IProgressViewer progressViewer = new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(this,
            TeamDashboardResources.TeamDashboardUserControl_Loading);
            OperationRunner<SectionCollection, List<AbstractExpanderItem>> operation = new OperationRunner<SectionCollection, List<AbstractExpanderItem>>(progressViewer);
            // The input is the sections collection itself, so the callback appends to the field
            // the control keeps.
            operation.Run(
                LoadSectionsInBackground,
                sections,
                SectionsLoaded);
        }

        private List<AbstractExpanderItem> LoadSectionsInBackground(SectionCollection input, IProgressMonitor monitor)
        {
            // The sections come from whatever handlers answer the dashboard-loaded event, and the
            // result may be null.
            return ProcessUIEventMediator.DefaultInstance.RaiseTeamDashboardLoadedEvent(
                sectionProvider, monitor);
        }

        private void SectionsLoaded(SectionCollection input, List<AbstractExpanderItem> result, Boolean isCancelled, Exception error)
        {
            // Re-attaching on cancel or error lets the next Loaded event retry the load. After a
            // success the handler stays detached, so sections are never appended twice.
            if(isCancelled || error != null)
            {
                this.Loaded += new RoutedEventHandler(OnTeamDashboardUserControlLoaded);
            }
            // A cancelled load changes nothing and logs nothing. A failed load is traced and
            // leaves the collection untouched.
            if(! isCancelled)
            {
                if(error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error while loading Team Dashboard sections.\n" + error);
                }
                else
                {
                    // A null result leaves the display as it was. An empty list still redraws the
                    // grid and rebuilds the menu.
                    if(result != null)
                    {
                        input.AddList(result);
                        DisplaySections();
                    }
                }
            }
        }

        private List<AbstractExpanderItem> AddNewSectionInBackground(DelegateToRaiseAddSectionEvent delegateToRaiseEvent, IProgressMonitor monitor)
        {
            // The delegate chooses which dashboard event is raised. Every add operation uses the
            // same section provider.
            return delegateToRaiseEvent(sectionProvider, monitor);
        }

        /// <summary>
        /// Unlike SectionsLoaded, this callback never re-attaches any handler, and it adds sections
        /// to the grid one by one instead of redisplaying them all.
        /// </summary>
        private void NewSectionAdded(DelegateToRaiseAddSectionEvent input, List<AbstractExpanderItem> result, Boolean isCancelled, Exception error)
        {
            if(! isCancelled)
            {
                if(error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error while adding a new team dashboard section \n" + error);
                }
                else
                {
                    if(result != null)
                    {
                        sections.AddList(result);
                        foreach(AbstractExpanderItem section in result)
                        {
                            // Only the new sections are placed on the grid, so sections already
                            // shown are not laid out again.
                            FlexiGrid.AddSection(section);
                        }

                        UpdateShowHideMenuItems();
                    }
                }
            }

        }

        private void OnRefreshAll(object sender, RoutedEventArgs e)
        {

            foreach (AbstractExpanderItem section in sections)
            {
                // Sections that are not DynamicContentExpanderItem are skipped, because only
                // dynamic content can be refreshed here.
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicContent = section as DynamicContentExpanderItem;
                    // Refresh only those section which are currently expanded 
                    // so that we do not spawn off too many refreshes in the background
                    // which might crash the client.  See bug 201190 for more details
                    if (dynamicContent.ExpandedEarlier) {
                        dynamicContent.Refresh();
                    }
                }
            }
        }

        private void OnExpandAll(object sender, RoutedEventArgs e)
	    {
            // Every section is expanded whatever its type. Dynamic sections are set through their
            // DynamicContentExpanderItem reference.
            foreach (AbstractExpanderItem section in sections)
            {
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicContent = section as DynamicContentExpanderItem;
                    dynamicContent.Expanded = true;
                }
                else
                    section.Expanded = true;
            }
	    }

	    private void OnCollapseAll(object sender, RoutedEventArgs e)
	    {
            // Mirrors OnExpandAll: every section is collapsed, and dynamic sections are set
            // through their DynamicContentExpanderItem reference.
            foreach (AbstractExpanderItem section in sections)
            {
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicContent = section as DynamicContentExpanderItem;
                    dynamicContent.Expanded = false;
                }
                else
                    section.Expanded = false;
            }
        }

        private void OnNewQuerySection(object sender, RoutedEventArgs e)
        {
            IProgressViewer progressViewer = new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(this,
                TeamDashboardResources.TeamDashboardUserControl_AddingSection);
            OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>> operation = new OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>>(progressViewer);
            // The lambda is the operation's input. AddNewSectionInBackground calls it with
            // sectionProvider, and NewSectionAdded merges the sections it returns.
            operation.Run(
                AddNewSectionInBackground,
                (sectionComputer, monitor) => TeamDashboardEventMediator.Instance.RaiseAddNewQuerySectionEvent(sectionComputer, monitor),
                NewSectionAdded);
        }

        private void OnNewEventSection(object sender, RoutedEventArgs e)
        {
            IProgressViewer progressViewer = new com.ibm.team.foundation.ui.operationrunner.VsStatusbarProgressViewer(this,
                TeamDashboardResources.TeamDashboardUserControl_AddingSection);
            OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>> operation = new OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>>(progressViewer);
            // Same path as OnNewQuerySection, except that the delegate raises the
            // add-new-event-section event.
            operation.Run(
                AddNewSectionInBackground,
                (sectionComputer, monitor) => TeamDashboardEventMediator.Instance.RaiseAddNewEventSectionEvent(sectionComputer, monitor),
                NewSectionAdded);
        }

        private void DisplaySections()
        {
            // The grid first receives the whole collection and then draws it, so this must follow
            // any bulk append.
            FlexiGrid.UpdateSectionsData(this.sections);
            FlexiGrid.DisplaySections();
            UpdateShowHideMenuItems();
        }

        public void UpdateShowHideMenuItems()
        {
                // The menu is cleared and rebuilt on every call, giving one item per section in
                // collection order, with the section kept in Tag.
                VisibleSectionsMenu.Items.Clear();
                foreach (AbstractExpanderItem section in sections)
                {

                    String entryName = section.Name;
                    // Null or empty names are used as they are. Other names are trimmed, so "
                    // Builds " becomes "Builds".
                    if (!String.IsNullOrEmpty(entryName))
                    {
                        entryName = entryName.Trim();
                    }
                    // The check mark starts from the section's SectionVisible value, so the menu
                    // reflects visibility at the time it was rebuilt.
                    MenuItem newMenuItem = new MenuItem()
                    {
                        Header = entryName,
                        IsCheckable = true,
                        IsChecked = section.SectionVisible,
                        Tag = section
                    };
                    newMenuItem.Click += new RoutedEventHandler(ShowItemMenuClick);
                    VisibleSectionsMenu.Items.Add(newMenuItem);

                }
        }

        private void ShowItemMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem temp = (sender as MenuItem);
            // Clicks from items whose Tag is not a section are ignored.
            if (temp != null && temp.Tag != null && temp.Tag is AbstractExpanderItem)
            {
                (temp.Tag as AbstractExpanderItem).SectionVisible = temp.IsChecked;
                // A checkable WPF MenuItem has already toggled IsChecked when Click is raised. The
                // new state is copied to SectionVisible above, and the grid shows or hides the
                // section to match.
                if (temp.IsChecked)
                {
                    FlexiGrid.ShowSection(temp.Tag as AbstractExpanderItem);
                }
                else
                {
                    FlexiGrid.HideSection(temp.Tag as AbstractExpanderItem);
                }

                if(temp.Tag is DynamicContentExpanderItem)
                {
                    // Dynamic sections also have their embedded control update its preference
                    // after a visibility change.
                    IExpanderEmbeddedControl expEmb = ((temp.Tag as DynamicContentExpanderItem).Control) as IExpanderEmbeddedControl;
                    expEmb.UpdatePreference(false);
                }
            }

        }
    }
}
