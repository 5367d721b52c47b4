/*
 * Opens a file locally from either a file item wrapper or a plain file name, together with a
 * parent UI element. CmdCanExecute enables the command when one of those two sources is usable,
 * and CmdExecuted passes that source to OpenLocalFileUtility to start the open operation.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.filemenu.handlers
{
    public class FileItemOpenLocalHandler
    {
        private readonly FileItemWrapper fileItemWrapper;
        private readonly DependencyObject parent;

        private string fileName;

        public FileItemOpenLocalHandler(FileItemWrapper fileItemWrapper, DependencyObject parent)
        {
            this.fileItemWrapper = fileItemWrapper;
            this.parent = parent;
        }

        public FileItemOpenLocalHandler(String fileName, DependencyObject parent)
        {
            this.fileName = fileName;
            this.parent = parent;
        }

        /// <summary>
        /// Executes the OpenLocalFile command.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            OpenLocalFileUtility util;
            // Each constructor sets only one source. A name-built instance leaves the wrapper null
            // and uses the file-name overload, passing false as the third argument.
            if (fileItemWrapper != null)
            {
                util = new OpenLocalFileUtility(parent, fileItemWrapper);
            }
            else
            {
                util = new OpenLocalFileUtility(parent, fileName, false);
            }

            util.StartOpenLocalFileOperation();
            // Marking the event handled stops the routed command from reaching further handlers.
            args.Handled = true;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // For example, a name-built instance with a null parent stays disabled even when its
            // name is set.
            e.CanExecute = (fileItemWrapper != null && !string.IsNullOrEmpty(fileItemWrapper.WorkspaceId))
                           || (parent != null && !string.IsNullOrEmpty(fileName));
        }
    }
}
