/*
 * Offers to open a change set in the web client. No item is made for elements that are not change
 * sets, or for change sets whose ViewHint is SCM_NEWWORKSPACE. The item carries the change set's
 * web URI as its command parameter. Its binding enables the command only for a non-empty string
 * parameter, and running the command passes that string to the current web client UI provider.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.historyview.menucontributions {
	public class OpenChangeSetInWebMenuContribution : MenuContribution {

	    public override ContributedMenuItem CreateMenuItem(object element)
	    {
	        ChangeSetWrapper changeSetWrapper = element as ChangeSetWrapper;
	        if (changeSetWrapper == null)
	        {
	            return null;
	        }

	        if (changeSetWrapper.ViewHint == WrapperViewContext.SCM_NEWWORKSPACE)
	        {
	            // do not show in web if the item is only staged in the history view
	            return null;
	        }

	        // The literal relevance of 5 and the INITIAL group place this entry apart from the
	        // scm_ groups that the other history entries use.
	        return new ContributedMenuItem
	        {
	            Command = HistoryCommands.OpenChangeSet,
	            Header = HistoryCommands.OpenChangeSet.Text,
	            MenuGroup = MenuGroup.INITIAL,
	            CommandParameter = changeSetWrapper.GetWebURI(),
	            CommandBindings = { CreateOpenChangesetInBrowserCommandBinding() },
	            Relevance = 5,
	        };
	    }

	    private static CommandBinding CreateOpenChangesetInBrowserCommandBinding() {
	        // Each call creates a new binding, and every item carries its own copy.
	        return new CommandBinding(HistoryCommands.OpenChangeSet, CmdExecuted_OpenChangesetInBrowser, CmdCanExecute_OpenBuildResult);
	    }

	    private static void CmdExecuted_OpenChangesetInBrowser(object sender, ExecutedRoutedEventArgs e) {
	        WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(e.Parameter as string);
	    }

	    /// <summary>
	    /// A URI that is null or empty, or a parameter that is not a string, leaves the item
	    /// disabled.
	    /// </summary>
	    private static void CmdCanExecute_OpenBuildResult(object sender, CanExecuteRoutedEventArgs e) {
	        e.CanExecute = ((e.Parameter is string) && !string.IsNullOrEmpty((string) e.Parameter));
	    }
	}
}
