/*
 * Hosts a basic properties panel with links to two sub-pages, compare tools and general
 * properties, and forwards their navigation to its own parent. The constructor makes this view the
 * parent of both sub-pages, so their top-panel, link and validation calls pass through it. A link
 * click hides the panel and button grid and shows the chosen sub-page, while MakeVisible here
 * collapses both sub-pages and shows the panel again. Export and import open modal dialogs that
 * are given this view, and Cleanup passes on to both sub-pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.explorer.preferences;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.explorer.scm;

namespace com.ibm.team.explorer.admin {
    public partial class BasicPropertiesView : UserControl, ISharedPageControl {
        // Our parent page
        private bool initialized;   // Has this page been initialized with a parent page yet
        private ISharedPageControl parentControl;
        private BrowseLinksHandler linksHandler;
        
        public BasicPropertiesView() {
            InitializeComponent();
            // Set in the constructor so both sub-pages count as initialized immediately and can
            // forward calls through this view.
            CompareTools_Page.ParentControl = this;
            GeneralProperties_Page.ParentControl = this;
            this.GeneralProperties_Link.ToolTip = WinExplorerConsoleResources.Basic_GeneralProperties_Tooltip1;
            this.CompareTools_Link.ToolTip = WinExplorerConsoleResources.CompareTools_Tooltip;
        }

        private void OnCompareToolsClicked(object sender, RoutedEventArgs e) {
            // The panel and buttons are collapsed before the sub-page shows itself, so only one of
            // them is visible at a time.
            this.BasicProperties_Page.Visibility = Visibility.Collapsed;
            this.Button_Grid.Visibility = Visibility.Collapsed;
            this.CompareTools_Page.MakeVisible();
        }
        
        private void OnGeneralPreferencesClicked(object sender, RoutedEventArgs e) {
            this.BasicProperties_Page.Visibility = Visibility.Collapsed;
            this.Button_Grid.Visibility = Visibility.Collapsed;
            this.GeneralProperties_Page.MakeVisible();
        }

        private void OnExportPreferencesClicked(object sender, RoutedEventArgs e) {
            ExportPreferences window = new ExportPreferences(this);
            WPFUtil.ShowModalDialog(window);
        }

        private void OnImportPreferencesClicked(object sender, RoutedEventArgs e) {
            ImportPreferences window = new ImportPreferences(this);
            WPFUtil.ShowModalDialog(window);
        }

        /// <summary>
        /// Detaches the sub-pages' event subscriptions; must be called when this view is discarded.
        /// </summary>
        public void Cleanup() {
          CompareTools_Page.Cleanup();
          GeneralProperties_Page.Cleanup();
        }

        #region Borders and Navigation

        private void SetLinkData() {
          SecondLevelLink = WinExplorerConsoleResources.Team_Concert_Preferences_Link;
          // Empty name on a link indicates that's the end of the chain
          ThirdLevelLink = string.Empty;
          FourthLevelLink = string.Empty;
        }

        /// <summary>
        /// Resets the view to its panel state. This handles a return from either sub-page, since
        /// each sub-page only shows itself and leaves hiding it to this method.
        /// </summary>
        public void MakeVisible() {
          //start with compare tools invisible
          CompareTools_Page.Visibility = Visibility.Collapsed;
          GeneralProperties_Page.Visibility = Visibility.Collapsed;
          BasicProperties_Page.Visibility = Visibility.Visible;
          Button_Grid.Visibility = Visibility.Visible;

          if (initialized) 
            ParentControl.SetTopPanel(WinExplorerConsoleResources.Manage_Properties_Title, WinExplorerConsoleResources.Manage_Properties_Summary);
          // Not guarded like the parent call above: LinksHandler must be assigned before this view
          // is shown.
          LinksHandler.CurrentPage = this;
          SetLinkData();
        }

        public void SetTopPanel(string panelTitle, string panelSummary) {
          if (initialized)
            ParentControl.SetTopPanel(panelTitle, panelSummary);
        }
        /// <summary>
        /// This view is the second level, so its first-level link leads to the parent page.
        /// </summary>
        public void OnClickFirstLevelLink() {
          if (initialized)
            ParentControl.MakeVisible();
        }
        /// <summary>
        /// The second-level link names this view itself, so clicking it has nowhere to go.
        /// </summary>
        public void OnClickSecondLevelLink() { }
        public void OnClickThirdLevelLink() { }

        public void SetValidationError(string message) { if (initialized) ParentControl.SetValidationError(message); }
        public void ClearValidationError() { if (initialized) ParentControl.ClearValidationError(); }

        public ISharedPageControl ParentControl {
          get { return parentControl; }
          set { parentControl = value; initialized = true; }
        }
        /// <summary>
        /// Passes the same handler to both sub-pages, so they must already exist, which the
        /// constructor ensures; both sub-pages then register with the same handler when shown.
        /// </summary>
        public BrowseLinksHandler LinksHandler {
          get { return linksHandler; }
          set {
            linksHandler = value;
            // Set the links of sub pages
            CompareTools_Page.LinksHandler = value;
            GeneralProperties_Page.LinksHandler = value;
          }
        }

        // This will never be accessed because users of this control will expect the left panel to stay the same
        // Since this control is contained by the SharedPage the SharedPage will control what the links says
        public string FirstLevelLink { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        private string secondLevelLink;
        /// <summary>
        /// Mirrors the value to the parent once one is assigned; SetLinkData sets it, and clears
        /// the deeper links, each time this view is shown.
        /// </summary>
        public string SecondLevelLink {
          get { return secondLevelLink; }
          set {
            secondLevelLink = value;
            if (initialized)
              ParentControl.SecondLevelLink = value;
          }
        }
        // Empty name on a link indicates that's the end of the chain
        private string thirdLevelLink;
        public string ThirdLevelLink {
          get { return thirdLevelLink; }
          set {
            thirdLevelLink = value;
            if (initialized)
              ParentControl.ThirdLevelLink = value;
          }
        }

        private string fourthLevelLink;
        public string FourthLevelLink {
          get { return fourthLevelLink; }
          set {
            fourthLevelLink = value;
            if (initialized)
              ParentControl.FourthLevelLink = value;
          }
        }


        #endregion
    }
}
