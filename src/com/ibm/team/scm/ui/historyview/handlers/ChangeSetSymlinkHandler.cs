/*
 * Sets the history view's input to the change sets of a symlink item when the symlink history
 * command runs.
 */
using System.Windows.Input;

using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class ChangeSetSymlinkHandler : FileHistoryHandler
    {
        private readonly FileItemWrapper fileItemWrapper;
        private readonly IHistoryViewPackage historyViewPackage;

        public ChangeSetSymlinkHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileItemWrapper)
            : base(historyViewPackage, fileItemWrapper)
        {
            this.fileItemWrapper = fileItemWrapper;
            this.historyViewPackage = historyViewPackage;
        }

        /// <summary>
        /// Builds a new ChangeSetsFromSymlink input for the wrapped item on each execution, then
        /// asks the package to display it. The current view input is replaced.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ChangeSetsFromSymlink input = new ChangeSetsFromSymlink(this.fileItemWrapper);
            this.historyViewPackage.ShowHistory(input);
        }

    }
}
