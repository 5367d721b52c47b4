using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.explorer.scm.data;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// What a context menu action hands to its background step: the paths of the selected files
    /// and the dispatcher of the progress dialog, through which the step's results go back to the
    /// user interface.
    /// </summary>
    public class SCMDelegateInParms
    {
        public SCMDelegateInParms(IList<FileItem> items, Dispatcher dispatcher)
        {
            Paths = FileItem.GetPaths(items);
            Dispatcher = dispatcher;
        }

        /// <summary>
        /// For the given paths, with the dispatcher of the calling thread.
        /// </summary>
        public SCMDelegateInParms(IList<string> paths)
        {
            Paths = paths ?? new List<string>();
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The full paths of the selected files and folders.
        /// </summary>
        public IList<string> Paths { get; private set; }

        public Dispatcher Dispatcher { get; private set; }
    }
}
