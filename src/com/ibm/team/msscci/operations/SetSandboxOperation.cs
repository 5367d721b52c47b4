using System;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.msscci.@internal;

namespace com.ibm.team.msscci.operations
{
    /// <summary>
    /// Arguments for the Set-Sandbox operation
    /// </summary>
    public class SetSandboxArguments
    {
        public SetSandboxArguments()
        {
        }

        /// <summary>
        /// Path of the sandbox to switch to; it is also recorded in the sandbox history.
        /// </summary>
        public String SandboxPath {get;set;}
    }

    /// <summary>
    /// Set sandbox operation
    /// </summary>
    public class SetSandboxOperation : BaseOperation
    {
        /// <summary>
        /// Also returned when the argument is not a SetSandboxArguments, so a wrong argument type
        /// looks like a bad path.
        /// </summary>
        public static readonly int SETSANDBOX_ERR_INVALID_PATH  = -1;

        // ----------------------------------------------------------------------
        /// Constructs the operation
        // ----------------------------------------------------------------------
        public SetSandboxOperation(String title)
            : base(title)
        {
        }

        // ----------------------------------------------------------------------
        /// Constructs the operation
        // ----------------------------------------------------------------------
        public SetSandboxOperation(System.Windows.Threading.Dispatcher dispatcher, String title) : base(dispatcher, title)
        {            
        }

        // ----------------------------------------------------------------------
        /// Sets the current sandbox
        // ----------------------------------------------------------------------
        protected override int WorkerRun(object argument, IProgressMonitor monitor)
        {
            int operationResult = SETSANDBOX_ERR_INVALID_PATH;
            // Any other argument type skips all work and returns SETSANDBOX_ERR_INVALID_PATH
            // without touching the monitor.
            if (argument is SetSandboxArguments)
            {            
                SetSandboxArguments sandboxArgument = argument as SetSandboxArguments;
                try
                {                    
                    monitor = ProgressMonitorUtil.BeginWork(monitor, DialogTitle, 100);
                    monitor.Worked(20);

                    // Jazz internally sets the sandbox in preferences, broadcasts the update notification, sets the view to the new sandbox
                    // and refreshes the views for us.
                    FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(sandboxArgument.SandboxPath, true, new SubProgressMonitor(monitor, 50));
                    // The switch already got a 50-unit sub-monitor, so this adds a further 50 on
                    // the parent, along with the earlier 20.
                    monitor.Worked(50);

                    // switching the sandbox still does not start sandbox listening, so we need to explicitly start it
                    FilesystemClient.DefaultInstance.EnableSandboxListening(new SubProgressMonitor(monitor, 20));
                    
                    // Add a sandbox path to the sandbox history manager
                    SandboxHistoryManager.DefaultInstance.AddHistoryEntry(new SandboxWorkingCopy(sandboxArgument.SandboxPath));
                    
                    operationResult = OPERATION_OK;
                }
                catch (Exception ex)
                {
                    operationResult = SETSANDBOX_ERR_INVALID_PATH;
                    // The exception is rethrown for the base class to report; the assignment above
                    // is never returned on this path.
                    throw ex;
                }
                finally
                {
                    // The monitor is finished even when the switch throws.
                    monitor.Done();
                }
            }
            return operationResult;
        }
    }
}
