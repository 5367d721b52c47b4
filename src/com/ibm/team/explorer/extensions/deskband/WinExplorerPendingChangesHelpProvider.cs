/*
 * Opens the shell-extension help topic in the web client UI when the pending changes view asks for
 * help.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.process.ui;

namespace com.ibm.team.explorer.extensions.deskband
{
  class WinExplorerPendingChangesHelpProvider : IPendingChangesHelpProvider
  {
    public void NavigateToHelp()
    {
      WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://docs.example/help/scm/topics/shell_intro.html");
    }
  }
}
