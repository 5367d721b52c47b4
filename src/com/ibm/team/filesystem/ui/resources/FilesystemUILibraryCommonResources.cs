/*
 * Publishes three title strings from FilesystemUILibraryResources as static fields, set when the
 * type is initialized; the menu title takes the view title's value.
 */
namespace com.ibm.team.filesystem.ui.resources
{
    public class FileSystemUILibraryCommonResources
    {
        public static string PendingChangesViewTitle = FilesystemUILibraryResources.PendingChangesViewTitle;

        public static string PendingChangesMenuTitle = FilesystemUILibraryResources.PendingChangesViewTitle;

        public static string TeamConcertExplorerBarTitle = FilesystemUILibraryResources.TeamConcertExplorerBarTitle;
    }
}
