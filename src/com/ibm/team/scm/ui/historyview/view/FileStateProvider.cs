/*
 * Supplies a fixed file state id: GetFileState ignores the repository, marks the monitor done, and
 * returns the id given to the constructor.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview.handlers;

namespace com.ibm.team.scm.ui.historyview.view
{
    public class SimpleFileStateProvider : IFileStateProvider {
        private readonly string fileStateId;
        public SimpleFileStateProvider(string fileStateId) {
            this.fileStateId = fileStateId;
        }
        public string GetFileState(ITeamRepository rep, IProgressMonitor monitor) {
            ProgressMonitorUtil.Done(monitor);
            return fileStateId;
        }
    }
}
