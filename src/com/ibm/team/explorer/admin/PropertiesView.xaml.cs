namespace com.ibm.team.explorer.admin
{
    using com.ibm.team.explorer.admin.resources;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.explorer.preferences;
    using com.ibm.team.foundation.ui.wpf;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class PropertiesView : UserControl, ISharedPageControl
    {
        private bool _initialized = false;
        private ISharedPageControl parentControl;
        private BrowseLinksHandler linksHandler;
        private string secondLevelLink = null;
        private string thirdLevelLink = null;
        private string fourthLevelLink = null;

        public PropertiesView()
        {
            InitializeComponent();
            // Each child page reports to this view rather than to the console, so its title,
            // breadcrumb and error calls reach the console only after this view has its own
            // ParentControl.
            CheckInPolicies_Page.ParentControl = this;
            CompareTools_Page.ParentControl = this;
            GeneralProperties_Page.ParentControl = this;
            GeneralProperties_Link.ToolTip = WinExplorerConsoleResources.GeneralProperties_Tooltip;
            CheckinPolicies_Link.ToolTip = WinExplorerConsoleResources.CheckinPolicies_Tooltip;
            CompareTools_Link.ToolTip = WinExplorerConsoleResources.CompareTools_Tooltip;

        }
        //
        // Show the check in policies page when the user clicks on check in policies link.
        //
        private void OnCheckInPoliciesClicked(object sender, RoutedEventArgs e)
        {
            // Both the link list and the button row must be hidden, because the child page spans
            // both rows and the buttons would otherwise stay clickable over it.
            this.Properties_Page.Visibility = Visibility.Collapsed;
            this.Button_Grid.Visibility = Visibility.Collapsed;
            this.CheckInPolicies_Page.MakeVisible();
        }


        //
        // Show the compare tools page when the user clicks on Compare Tools link.
        //
        private void OnCompareToolsClicked(object sender, RoutedEventArgs e)
        {
            this.Properties_Page.Visibility = Visibility.Collapsed;
            this.Button_Grid.Visibility = Visibility.Collapsed;
            this.CompareTools_Page.MakeVisible();
        }

        //
        // Show the general preferences page when the user clicks on General Preferences link.
        //
        private void OnGeneralPreferencesClicked(object sender, RoutedEventArgs e)
        {
            this.Properties_Page.Visibility = Visibility.Collapsed;
            this.Button_Grid.Visibility = Visibility.Collapsed;
            this.GeneralProperties_Page.MakeVisible();
        }

        //
        // Open the export preferences wizard.
        //
        private void OnExportPreferencesClicked(object sender, RoutedEventArgs e)
        {
            ExportPreferences exportPreferences = new ExportPreferences(this);
            WPFUtil.ShowModalDialog(exportPreferences);
        }


        //
        // Open the import preferences wizard.
        //
        private void OnImportPreferencesClicked(object sender, RoutedEventArgs e)
        {
            ImportPreferences importPreferences = new ImportPreferences(this);
            WPFUtil.ShowModalDialog(importPreferences);
        }


        public void Cleanup()
        {
            // Each child page is cleaned up in turn. This view holds no resources of its own that
            // need releasing.
            this.CompareTools_Page.Cleanup();
            this.CheckInPolicies_Page.Cleanup();
            this.GeneralProperties_Page.Cleanup();
        }
       
        /// <summary>
        /// Sets the link data.
        /// </summary>
        private void SetLinkData()
        {
            this.SecondLevelLink = WinExplorerConsoleResources.Team_Concert_Preferences_Link;
            this.ThirdLevelLink = string.Empty;
            this.FourthLevelLink = string.Empty;
        }

        #region public method
        /// <summary>
        /// Make this page visible.
        /// </summary>
        public void MakeVisible()
        {
            // The three child pages share the grid cell with the link list and are declared after
            // it, so they draw on top. Collapsing them all and showing the list and buttons is
            // what brings the user back here from any child page.
            this.CheckInPolicies_Page.Visibility = Visibility.Collapsed;
            this.CompareTools_Page.Visibility = Visibility.Collapsed;
            this.GeneralProperties_Page.Visibility = Visibility.Collapsed;
            this.Properties_Page.Visibility = Visibility.Visible;
            this.Button_Grid.Visibility = Visibility.Visible;

            if (_initialized)
            {
                ParentControl.SetTopPanel(WinExplorerConsoleResources.Manage_Properties_Title, WinExplorerConsoleResources.Manage_Properties_Summary);
            }
            // LinksHandler is used here without a check, so it must be assigned before MakeVisible
            // is called or this line throws a NullReferenceException.
            LinksHandler.CurrentPage = this;
            // This runs after CurrentPage is set and resets the breadcrumb to this page's single
            // link. The third and fourth levels are cleared to empty strings, so a child page's
            // deeper links do not linger.
            SetLinkData();
        }

        /// <summary>
        /// Sets the top panel.
        /// </summary>
        /// <param name="panelTitle">
        /// The panel title.
        /// </param>
        /// <param name="panelSummary">
        /// The panel summary.
        /// </param>
        public void SetTopPanel(string panelTitle, string panelSummary)
        {
            if (_initialized)
            {
                ParentControl.SetTopPanel(panelTitle, panelSummary);
            }
        }

        /// <summary>
        /// Respond to the user clicking on the first level link.
        /// </summary>
        public void OnClickFirstLevelLink()
        {
            if (_initialized)
            {
                // The first level belongs to the parent, so showing the parent takes the user out
                // of this page.
                ParentControl.MakeVisible();
            }
        }

        /// <summary>
        /// Respond to the user clicking on the second level link.
        /// </summary>
        public void OnClickSecondLevelLink()
        {
        }

        /// <summary>
        /// Respond to the user clicking on the third level link.
        /// </summary>
        public void OnClickThirdLevelLink()
        {
        }

        /// <summary>
        /// Shows an error message.
        /// </summary>
        /// <param name="message">the error message</param>
        public void SetValidationError(string message)
        {
            if (_initialized)
            {
                ParentControl.SetValidationError(message);
            }
        }

        /// <summary>
        /// Clears error.
        /// </summary>
        public void ClearValidationError()
        {
            if (_initialized)
            {
                ParentControl.ClearValidationError();
            }
        }
        #endregion

        #region Properties 
        /// <summary>
        /// Gets or sets the parent control.
        /// </summary>
        /// <value>The parent control.</value>
        public ISharedPageControl ParentControl
        {
            get
            {
                return parentControl;
            }

            set
            {
                parentControl = value;
                // Every forwarding member checks this flag rather than testing parentControl for
                // null. Until the setter runs, title, breadcrumb and error calls are silently
                // dropped. Assigning null still sets the flag.
                _initialized = true;
            }
        }

        /// <summary>
        /// Gets or sets the links handler.
        /// </summary>
        /// <value>The links handler.</value>
        public BrowseLinksHandler LinksHandler
        {
            get
            {
                return linksHandler;
            }

            set
            {
                linksHandler = value;
                // The same handler is shared with every child page, so each one can register
                // itself as the current page when shown.
                this.CheckInPolicies_Page.LinksHandler = value;
                this.CompareTools_Page.LinksHandler = value;
                this.GeneralProperties_Page.LinksHandler = value;

            }
        }

        /// <summary>
        /// Gets or sets the first level link.
        /// </summary>
        /// <value>The first level link.</value>
        public string FirstLevelLink
    {
        get
        {
            // This view does not own the first-level link. Clicks on it go to
            // OnClickFirstLevelLink, and any read or write of this property throws.
            throw (new NotSupportedException());
        }

        set
        {
            throw (new NotSupportedException());
        }
    }





        /// <summary>
        /// Gets or sets the second level link.
        /// </summary>
        /// <value>The second level link.</value>
        public string SecondLevelLink
        {
            get
            {
                return this.secondLevelLink;
            }

            set
            {
                // The value is stored locally even before a parent exists, but it is not re-sent
                // to the parent once one is assigned later.
                this.secondLevelLink = value;
                if (this._initialized)
                {
                    this.ParentControl.SecondLevelLink = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the third level link.
        /// </summary>
        /// <value>The third level link.</value>
        public string ThirdLevelLink
        {
            get
            {
                return this.thirdLevelLink;
            }

            set
            {
                this.thirdLevelLink = value;
                if (this._initialized)
                {
                    this.ParentControl.ThirdLevelLink = value;
                }
            }

        }

        /// <summary>
        /// Gets or sets the fourth level link.
        /// </summary>
        /// <value>The fourth level link.</value>
        public string FourthLevelLink
        {
            get
            {
                return this.fourthLevelLink;
            }

            set
            {
                this.fourthLevelLink = value;
                if (this._initialized)
                {
                    this.ParentControl.FourthLevelLink = value;
                }
            }
        }
        #endregion 
    }

}
