using System.Windows.Input;

using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// Class containing any commands related to Search.
    /// </summary>
    public static class SearchCommands {
        /// <summary>
        /// Command for search for Stream
        /// </summary>
        public static RoutedUICommand SearchStreams = new RoutedUICommand(FilesystemUILibraryResources.SearchStreams, "SearchStreams", typeof(SearchCommands));

        /// <summary>
        /// Command for finding workspace or streams
        /// </summary>
        public static RoutedUICommand SearchWorkspaceStreams = new RoutedUICommand(FilesystemUILibraryResources.SearchWorkspace_Menu, "SearchWorkspaceStreams", typeof(SearchCommands));
    }
}
