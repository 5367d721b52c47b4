using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.filebrowser.view
{
    /// <summary>
    /// Toolbar of the repository browser: refreshes the listed contents, and pins the view so
    /// that the next browse request opens another window instead of replacing this one.
    /// </summary>
    public class RepositoryBrowserToolBarPage : UserControl
    {
        private readonly RepositoryBrowserView browserView;
        private readonly Button refreshButton;
        private readonly ToggleButton pinButton;

        public RepositoryBrowserToolBarPage(RepositoryBrowserView browserView)
        {
            this.browserView = browserView;
            Resources.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

            refreshButton = new Button();
            refreshButton.Content = new Image { Source = SCMImageCollection.GetImageSource("refresh_co.gif") };
            refreshButton.ToolTip = SCMUILibraryResources.RepositoryFileBrowser_Refresh;
            refreshButton.Click += new RoutedEventHandler(refreshButton_Click);

            pinButton = new ToggleButton();
            pinButton.Content = new Image { Source = SCMImageCollection.GetImageSource("pin.gif") };
            pinButton.ToolTip = SCMUILibraryResources.RepositoryFileBrowser_Pin;

            ToolBar toolBar = new ToolBar();
            toolBar.Items.Add(refreshButton);
            toolBar.Items.Add(pinButton);
            ToolBarTray tray = new ToolBarTray();
            tray.ToolBars.Add(toolBar);
            Content = tray;

            // Only a listed result can be refreshed; the initial and in-progress pages have
            // nothing to reload.
            refreshButton.IsEnabled = false;
            browserView.ActivePageChanged += delegate { refreshButton.IsEnabled = browserView.IsResultListActive(); };
        }

        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            browserView.RefreshView();
        }

        /// <summary>
        /// Whether the user has pinned the view to its current input.
        /// </summary>
        public bool IsPagePinned()
        {
            return pinButton.IsChecked == true;
        }
    }
}
