using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.process.ui.usercontrols;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using com.ibm.team.process.ui;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Add Users Dialog which allows the user to search with matching text
    /// </summary>
    public partial class ContributorSelectionDialog : RTCDialog
    {
        readonly DependencyObject parent;
        bool multiSelection;
        readonly com.ibm.team.repository.common.ITeamRepository repository;
        private SearchUsers searchUsersControl;
        /// <summary>
        /// Constructor to initialize all the components
        /// </summary>
        /// <param name="parent"></param>
        public ContributorSelectionDialog(DependencyObject parent, com.ibm.team.repository.common.ITeamRepository repository, bool multiSelection, string dialogTitle, string panelSummary,string panelHeading="")
        {
            InitializeComponent();
            this.parent = parent;
            this.repository = repository;
            this.multiSelection = multiSelection;
            WPFUtil.ParentToWin32Window(parent, this);
            InitializeDialogControls(dialogTitle, panelSummary, panelHeading);
        }

        /// <summary>
        /// Selection changed for matchingContributors List Box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void matchingUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The action button is enabled only while the search control has a selection.
            ButtonPanel.EnableActionButton = searchUsersControl.HasElementsSelected();
        }

        /// <summary>
        /// Selected Change for selectedContributors List Box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void selectedUsersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ButtonPanel.EnableActionButton = searchUsersControl.HasElementsSelected();
        }

        /// <summary>
        /// Handler for the Matching Contributors list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void matchingUsersListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With multi selection and users already picked, a double click moves the item into
            // the picked list rather than closing the dialog.
            if (multiSelection && !searchUsersControl.IsSelectedContributorListEmpty())
            {
                searchUsersControl.updateSelectedContributorList();
                e.Handled = true;
                return;
            }
            DependencyObject depObj = (DependencyObject)e.OriginalSource;

            // The click may land on a child of the item, so the visual tree is walked up to the
            // ListBoxItem; a click outside any item does nothing.
            while (depObj != null && !(depObj is System.Windows.Controls.ListBoxItem))
            {
                depObj = VisualTreeHelper.GetParent(depObj);
            }
            if (null == depObj)
            {
                return;
            }
            PerformAction();
        }

        /// <summary>
        /// Returns the list of selected Contributor either in Single or Multiple Selection
        /// </summary>
        /// <returns>Either single or multiple selected contributors</returns>
        public List<ContributorWorkingCopy> GetSelectedContributors()
        {
            if (multiSelection)
            {
                return searchUsersControl.GetSelectedContributors();
            }
            // In single selection mode the list always has exactly one element, which may be null
            // when nothing is selected.
            return new List<ContributorWorkingCopy>()
                   {
                       searchUsersControl.GetSelectedContributor()
                   };
        }

        /// <summary>
        /// Returns single selected contributor
        /// </summary>
        /// <returns>Single Selected Contributor</returns>
        public ContributorWorkingCopy GetSingleSelectedContributor()
        {
            return searchUsersControl.GetSelectedContributor();
        }

        /// <summary>
        /// Initializes all the dialog controls
        /// </summary>
        /// <param name="dialogTitle">Title of the Dialog</param>
        /// <param name="panelSummary">Description of the dialog</param>
        /// <param name="panelHeading">Heading of the top panel</param>
        private void InitializeDialogControls(string dialogTitle, string panelSummary, string panelHeading)
        {
            this.Title = dialogTitle;
            InitializeTopPanel(panelSummary, panelHeading);
            InitializeButtonPanel();
            InitializeUserControl();
        }

        /// <summary>
        /// Initializes the Top Panel. The panelSummary decides the description of the dialog
        /// The default panelHeading is set to ContributorSelectionDialog.TOP_PANEL_NAME which can be overwritten
        /// </summary>
        /// <param name="panelSummary">Description of the dialog</param>
        /// <param name="panelHeading">Heading of the top panel; the default heading is used when empty</param>
        private void InitializeTopPanel(string panelSummary, string panelHeading)
        {
            this.TopStackPanel.PanelName = String.IsNullOrEmpty(panelHeading) ? ProcessUIResources.ContributorSelectionDialog_TOP_PANEL_NAME : panelHeading;
            this.TopStackPanel.PanelSummary = panelSummary;
        }

        /// <summary>
        /// Initialize the Button Panel so that we can listen to noun evenst like Action.Performed
        /// </summary>
        private void InitializeButtonPanel()
        {
            ButtonPanel.SetActionHandler(this);
            // Disabled until a user is selected.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;
        }

        /// <summary>
        /// Initialize the search users control and add it to the dialog.
        /// We attach handlers to support selection change and double click
        /// </summary>
        private void InitializeUserControl()
        {
            // Uses the dialog title, so InitializeDialogControls must set Title before it calls
            // this.
            searchUsersControl = new SearchUsers(parent, repository, multiSelection, this.Title);
            searchUsersControl.matchingUsersListBox.SelectionChanged += matchingUsersListBox_SelectionChanged;
            if (multiSelection)
            {
                // The list of selected users exists only in multi selection mode.
                searchUsersControl.selectedUsersListBox.SelectionChanged += selectedUsersListBox_SelectionChanged;
            }
            searchUsersControl.matchingUsersListBox.MouseDoubleClick += matchingUsersListBox_MouseDoubleClick;
            searchUserGrid.Children.Add(searchUsersControl);
            searchUsersControl.SetInitialFocus();
        }
    }
}
