using System.Windows.Input;

namespace com.ibm.team.scm.ui.filemenu
{
    /// <summary>
    /// The routed commands of the open-file menu items: open the file of the sandbox, and open
    /// the file as it is in the repository.
    /// </summary>
    public static class ShowFileCommands
    {
        public static readonly RoutedUICommand OpenLocalFile = new RoutedUICommand(ScmUILibraryCommonMessages.OpenLocalFile, "OpenLocalFile", typeof(ShowFileCommands));
        public static readonly RoutedUICommand OpenRemoteFile = new RoutedUICommand(ScmUILibraryCommonMessages.OpenRemoteFile, "OpenRemoteFile", typeof(ShowFileCommands));
    }
}
