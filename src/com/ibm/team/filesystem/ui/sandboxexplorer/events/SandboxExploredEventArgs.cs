/*
 * Event arguments pairing a sandbox working copy with a progress monitor, both stored by the
 * constructor.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events {

    public class SandboxExploredEventArgs : System.EventArgs {

        public SandboxExploredEventArgs(SandboxWorkingCopy sandbox, IProgressMonitor monitor) {
			this.sandbox = sandbox;
			this.monitor = monitor;
        }

        public readonly SandboxWorkingCopy sandbox;
        /// <summary>
        /// Unlike the sandbox field, this field is not readonly, so code holding the arguments can
        /// replace the monitor after construction.
        /// </summary>
        public IProgressMonitor monitor;
    }
}
