/*
 * Lays out the starting page of the browser: a single wrapped message inside a border, with the
 * current theme's resources merged in; nothing on the page responds to input.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.filebrowser.view
{
    /// <summary>
    /// Page the repository browser shows before anything is chosen to browse: a short prompt.
    /// </summary>
    public class FileBrowserInitialPage : UserControl
    {
        private readonly RepositoryBrowserView browserView;
        private readonly TextBlock message;

        public FileBrowserInitialPage(RepositoryBrowserView browserView)
        {
            this.browserView = browserView;
            // The ThemeManager dictionary supplies the styles that the page's elements resolve.
            Resources.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());

            message = new TextBlock();
            message.TextWrapping = TextWrapping.Wrap;
            // A margin of 5 on every side keeps the wrapped text off the edges of the tool window.
            message.Margin = new Thickness(5);
            message.Text = SCMUILibraryResources.RepositoryFileBrowser_InitialMessage;

            DockPanel panel = new DockPanel();
            panel.Children.Add(new Border { Child = message });
            Content = panel;
        }
    }
}
