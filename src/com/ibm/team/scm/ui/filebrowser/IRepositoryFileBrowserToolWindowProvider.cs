using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;

namespace com.ibm.team.scm.ui.filebrowser
{
    /// <summary>
    /// Lets callers reach the file browser tool window without depending on how it is created.
    /// </summary>
    public interface IRepositoryFileBrowserToolWindowProvider
    {
        /// <summary>
        /// Get Repository file browser tool window
        /// </summary>
        /// <returns>RepositoryFileBrowserToolWindow</returns>
        RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser();
    }

    /// <summary>
    /// Maps a browse input to the view that shows it, for creating or refreshing that view.
    /// </summary>
    public interface IRepositoryFileBrowserView
    {
        /// <summary>
        /// Gets file browser view that corresponds to the specified input
        /// </summary>
        /// <param name="input">Parameters for creating/refreshing Repository file browser</param>
        /// <returns>File Browser view</returns>
        RepositoryBrowserView GetFileBrowserView(ParmsRepositoryFileBrowser input);
    }
}
