using System.Windows;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.filebrowser.menucontributions
{
    /// <summary>
    /// The Files entry of a component: shows the component's files in the repository file browser,
    /// in the workspace the component was selected in.
    /// </summary>
    public class ComponentShowFilesMenuContribution : MenuContribution
    {
        private readonly IRepositoryFileBrowserView fileBrowserProvider;

        public ComponentShowFilesMenuContribution(IRepositoryFileBrowserView fileBrowserProvider)
        {
            this.fileBrowserProvider = fileBrowserProvider;
        }

        /// <summary>
        /// Components with neither a workspace nor a describing DTO have nothing to browse in and
        /// get no entry.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            ComponentWrapper component = element as ComponentWrapper;
            if (component == null || (component.WorkspaceWrapper == null && component.DescribingDTO == null))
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
                ParmsRepositoryFileBrowser parms = FileBrowserHandlerUtil.ShowFileInputFromComponent(component);
                RepositoryBrowserView view = fileBrowserProvider.GetFileBrowserView(parms);
                if (view != null)
                {
                    view.LabelContent = component.ComponentName;
                    view.LoadContents(parms);
                }
            };
            return menuItem;
        }
    }
}
