/*
 * Builds a page that holds only a wrapped, themed message, which the repository browser displays
 * while a fetch runs; the page has no controls or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.filebrowser.view
{
    /// <summary>
    /// Page the repository browser shows while it fetches the contents to list.
    /// </summary>
    public class FileBrowserInProgressPage : UserControl
    {
        private readonly RepositoryBrowserView browserView;
        private readonly TextBlock message;

        public FileBrowserInProgressPage(RepositoryBrowserView browserView)
        {
            this.browserView = browserView;
            // Merging the theme dictionary lets the theme's implicit styles reach the border and
            // the text added below.
            Resources.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

            message = new TextBlock();
            message.TextWrapping = TextWrapping.Wrap;
            message.Margin = new Thickness(5);
            message.Text = SCMUILibraryResources.RepositoryFileBrowser_InProgressMessage;

            DockPanel panel = new DockPanel();
            // As the DockPanel's only and therefore last child, the bordered message fills the
            // whole page.
            panel.Children.Add(new Border { Child = message });
            Content = panel;
        }
    }
}
