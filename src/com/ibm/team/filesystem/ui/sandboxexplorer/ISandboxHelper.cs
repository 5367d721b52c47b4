/*
 * Pairs sandbox checks, which take a parent DependencyObject and return a bool, with actions,
 * which take an IProgressMonitor.
 */
using com.ibm.team.foundation.core.operationrunner;
using System.Windows;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public interface ISandboxHelper
    {
        bool CanSwitchSandbox(DependencyObject parent, string currentSandbox, string newSandbox);
        void SwitchSandbox(string sandbox, bool closeAll, IProgressMonitor monitor);
        void SwitchSandboxCompleted(string sandbox);
        /// <summary>
        /// The out closeAll has the same bool type that DeleteSandbox takes as its closeAll.
        /// </summary>
        bool CanDeleteSandbox(DependencyObject parent, out bool closeAll);
        bool CanDisconnectSandbox(DependencyObject parent);
        void DeleteSandbox(bool closeAll, IProgressMonitor monitor);
        void UnsetSandbox(IProgressMonitor monitor);
    }
}
