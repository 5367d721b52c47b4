/*
 * Releases the current copy file area through SyncCache, then closes the Visual Studio solution,
 * reporting two units of progress; the monitor is marked done even if either step throws.
 */
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client {
    public class SandboxUtil_VS {
        public static void CloseFileAreasAndSolution(IProgressMonitor monitor, string dialogTitle) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, dialogTitle, 2);
            try {
                SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
                monitor.Subtask = FilesystemClient_VSResources.Task_close_solution;
                ScmUtil.CloseSolution();
            }
            finally {
                monitor.Done();
            }
        }
    }
}
