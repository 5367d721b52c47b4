/*
 * Binds the show-history command to a single file. On each execution it wraps that file in a new
 * ChangeSetsFromFile input and passes it to the history view package to display. The title and
 * message properties give the resource text for this handler's errors.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Opens the history view on one file's change-set history. It is always enabled.
    /// </summary>
    public class FileHistoryHandler : CommandHandler {
        
        private readonly IHistoryViewPackage historyViewPackage;
        private readonly FileItemWrapper fileWrapper;
        /// <summary>
        /// Stored at construction but not read by any code in this class.
        /// </summary>
        private readonly bool showEmbeddedProgress;

        /// <summary>
        /// Chains to the three-argument constructor with showEmbeddedProgress set to false.
        /// </summary>
        public FileHistoryHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileWrapper)
            : this(historyViewPackage, fileWrapper, false)
        {
        }

        /// <summary>
        /// Passes null as the base's first argument, while the flow-target handler passes its view
        /// there. The command is fixed to ShowHistoryView.
        /// </summary>
        public FileHistoryHandler(IHistoryViewPackage historyViewPackage, FileItemWrapper fileWrapper, bool showEmbeddedProgress)
            : base(null, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.fileWrapper = fileWrapper;
            this.showEmbeddedProgress = showEmbeddedProgress;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.FileHistoryBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ScmUIHistoryViewResources.FileHistoryBinding_error_message;
            }
        }

        /// <summary>
        /// A new input is built on every execution, so no input object is kept or reused between
        /// runs.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ChangeSetsFromFile fileChangeHistory = new ChangeSetsFromFile(fileWrapper);
            historyViewPackage.ShowHistory(fileChangeHistory);
        }
        
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }
    }
}
