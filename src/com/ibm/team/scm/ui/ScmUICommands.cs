/*
 * Defines shared WPF routed commands for annotating and for locating a change set, each with
 * display text from resources or constants and owned by ScmUICommands.
 */
using System.Windows.Input;

namespace com.ibm.team.scm.ui
{
    public static class ScmUICommands
    { 
        public static RoutedUICommand Annotate = new RoutedUICommand(com.ibm.team.scm.ui.resources.ScmUIResources.Annotate_Title, "Annotate", typeof(ScmUICommands));
        public static RoutedUICommand locateChangeSet = new RoutedUICommand(com.ibm.team.scm.ui.SCMUIConstants.LOCATE_CHANGESET_ACTION, com.ibm.team.scm.ui.SCMUIConstants.LOCATE_CHANGESET_ACTION_NAME, typeof(ScmUICommands));
    }
}
