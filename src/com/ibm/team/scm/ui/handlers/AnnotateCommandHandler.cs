using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Command handler to annotate a pending change
    /// </summary>
	class AnnotateCommandHandler
    {
        private const int NUMBER_OF_PRINT_COLUMNS = 7;

		private readonly FileItemWrapper fileItemWrapper;
        private readonly ITeamRepository repository;
        private readonly bool isRemoteFile;
        private string filePath;
	    private DependencyObject parentControl;
	    private bool isRegularFile;

        /// <summary>
		/// Constructs an annotate command handler.
		/// </summary>
        /// <param name="fileItemWrapper">file to annotate.</param>
        /// <param name="repository">The repository for the workspace and/or file item.</param>
		/// <param name="isRemoteFile">Is the file a remote one?</param>
        public AnnotateCommandHandler(DependencyObject parentControl, FileItemWrapper fileItemWrapper, ITeamRepository repository, bool isRemoteFile,
            bool isRegularFile)
        {
            this.fileItemWrapper = fileItemWrapper;
            this.repository = repository;
            this.isRemoteFile = isRemoteFile;
	        this.parentControl = parentControl;
	        this.isRegularFile = isRegularFile;
        }

        /// <summary>
        /// Executes the annotation.
        /// </summary>
        /// <param name="sender">The sender of the command execution.</param>
        /// <param name="e">The arguments for the command execution.</param>
		public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IHistoryViewPackage sccProvider = JazzSccProvider.Instance;
	        // Without a given parent, the history view is used as the parent for the annotation
	        // UI.
	        if (null == parentControl) {
	            parentControl = sccProvider.GetHistoryView();
	        }
            // Create a file history handler for this pending change file
            CommandHandler initialHandler =
                new FileHistoryHandler(JazzSccProvider.Instance, fileItemWrapper, true);

            AnnotationUtils.Instance.BeginAnnotate(parentControl, fileItemWrapper, null, isRemoteFile, initialHandler);
        }

        /// <summary>
        /// Determines if the handler can execute or not.
        /// </summary>
        /// <param name="sender">caller</param>
        /// <param name="e">arguments</param>
		public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e) {
			// Only regular files can be annotated; anything else turns the command off.
			if (!isRegularFile) {
				e.CanExecute = false;
				return;
			}
			e.CanExecute = true;
		}
    }
}
