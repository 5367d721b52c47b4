/*
 * Offers a Files entry for workspace elements. On click it turns the workspace into file browser
 * parameters, asks the provider for a view to show them, and fills that view. The parameters are
 * built at click time from the captured wrapper, and the view is labelled before its contents
 * load.
 */
using System.Windows;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// The Files entry of a workspace or stream: shows its files in the repository file browser.
    /// </summary>
    public class WorkspaceShowFilesMenuContribution : MenuContribution
    {
        /// <summary>
        /// Picks the view that will show the parameters; it can return null.
        /// </summary>
        private readonly IRepositoryFileBrowserView fileBrowserProvider;

        public WorkspaceShowFilesMenuContribution(IRepositoryFileBrowserView fileBrowserProvider)
        {
            this.fileBrowserProvider = fileBrowserProvider;
        }

        /// <summary>
        /// Any element that is not a workspace gets no entry.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            WorkspaceWrapper workspace = element as WorkspaceWrapper;
            if (workspace == null)
            {
                return null;
            }

            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Header = ScmUIResources.ShowFiles_Menu,
                MenuGroup = MenuGroup.OPEN
            };
            menuItem.Click += delegate(object sender, RoutedEventArgs e)
            {
                ParmsRepositoryFileBrowser parms = FileBrowserHandlerUtil.ShowFileInputFromWorkspace(workspace);
                RepositoryBrowserView view = fileBrowserProvider.GetFileBrowserView(parms);
                // When the provider returns no view, the click has no visible effect.
                if (view != null)
                {
                    // Set before LoadContents; the hosting tool window turns the raised label into
                    // its caption.
                    view.LabelContent = workspace.Name;
                    view.LoadContents(parms);
                }
            };
            return menuItem;
        }
    }
}
