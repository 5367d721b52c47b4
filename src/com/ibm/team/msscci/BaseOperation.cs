using System;
using System.Threading;

using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

using com.ibm.team.repository.common;
using com.ibm.team.msscci.util;
using com.ibm.team.msscci.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.@internal
{
    /// <summary>
    /// Base class for all operations
    /// 
    /// Note that if the caller specifies the dispatcher on which they're executing, this class
    /// will use the dispatcher to invoke any UI calls synchronously.  If this class is used
    /// without a dispatcher on the invoking thread, it will lazy-create one on the UI thread and
    /// use it for any UI calls that need to be made.
    /// </summary>
    public abstract class BaseOperation
    {

        #region Operation Results

        /// <summary>
        /// Operation was performed successfully
        /// </summary>
        public static readonly int OPERATION_OK = 0;
        /// <summary>
        /// Operation was cancelled by the user
        /// </summary>
        public static readonly int OPERATION_CANCELLED = 1;
        /// <summary>
        /// Operation failed
        /// </summary>
        public static readonly int OPERATION_ERR_FAILED = -1;
        /// <summary>
        /// User specified file path is invalid
        /// </summary>
        public static readonly int OPERATION_ERR_INVALID_FILE_PATH = -2;
        /// <summary>
        /// User specified authentication is invalid
        /// </summary>
        public static readonly int OPERATION_ERR_INVALID_AUTHENTICATION = -3;
        /// <summary>
        /// There was a connection error while performing the operation
        /// </summary>
        public static readonly int OPERATION_ERR_CONNECTION_FAILURE = -4;
        /// <summary>
        /// Operation is not supported
        /// </summary>
        public static readonly int OPERATION_ERR_NOT_SUPPORTED = -5;
        /// <summary>
        /// The item is not source controlled
        /// </summary>
        public static readonly int OPERATION_ERR_NOT_SOURCE_CONTROLLED = -6;
        /// <summary>
        /// The client and server versions of the item don't match
        /// </summary>
        public static readonly int OPERATION_ERR_CLIENT_SERVER_VERSION_MISMATCH = -7;

        /// <summary>
        /// There was a locked error encountered during the operation
        /// </summary>
        public static readonly int OPERATION_ERR_LOCKED = -8;

        /// <summary>
        /// There was a conflict error encountered during the operation
        /// </summary>
        public static readonly int OPERATION_ERR_CONFLICT = -9;
        
        #endregion

        #region Operation Properties
        /// <summary>
        /// Title of the operation
        /// </summary>
        protected string DialogTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Handle to the parent window
        /// </summary>
        protected IntPtr ParentHWnd
        {
            get
            {
                return com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider.GetDialogOwnerHwnd();
            }
        }

        /// <summary>
        /// Dispatcher associated with the thread on which the operation is run
        /// </summary>
        protected Dispatcher TheDispatcher
        {
            get;
            private set;
        }

        /// <summary>
        /// Progress dialog associated with this operation
        /// </summary>
        protected IProgressViewer ProgressViewer
        {
            get;
            private set;
        }
        #endregion

        #region Internal members
        /// <summary>
        /// Set by the completion callback on the runner's thread and read by Execute; both sides
        /// touch it under m_syncObject.
        /// </summary>
        private volatile bool m_testSync = false;
        private Exception m_exception = null;
        private bool m_wasCancelled;
        private Object m_argument;
        private int m_result;
        private Object m_syncObject = new Object();
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">Display title of the operation</param>
        public BaseOperation(string title)
            : this(Dispatcher.CurrentDispatcher, title)
        {
        }

        /// <summary>
        /// Constructor (use this variant if the constructing thread
        /// already has a dispatcher, as in the case of the Source
        /// Control Management dialog)
        /// </summary>
        /// <param name="dispatcher">Dispatcher on which the operation is executed (must be non-null)</param>
        /// <param name="title">Display title of the operation</param>
        public BaseOperation(Dispatcher dispatcher, string title)
        {
            // A null dispatcher is not checked here; RunInUIThread passes it straight on.
            this.DialogTitle = title;
            this.TheDispatcher = dispatcher;
            this.ProgressViewer = null;
        }
        #endregion

        #region Implementations to be overrider by deriving classes

        /// <summary>
        /// Run the specified action in the UI thread.  
        /// </summary>
        /// <param name="proc">Action to be executed</param>
        protected virtual void RunInUIThread(ThreadStart proc)
        {
            MsscciUtil.RunInUIThread(this.TheDispatcher, proc);
        }

        /// <summary>
        /// Returns a progress viewer with only the "Cancel"
        /// button visible and provides possibility to show
        /// details about ongoing tasks.
        /// This method can be overridden to display a
        /// progress bar and provide different text for the
        /// "Cancel" button.
        /// </summary>
        /// <param name="parent">Parent component to return the viewer</param>
        /// <param name="title">Title of the operation to display</param>
        /// <returns>Progress viewer</returns>
        protected virtual IProgressViewer
            GetProgressViewer(DependencyObject parent, string title)
        {

            ProgressMonitorDialog ret =
                new ProgressMonitorDialog(parent, title);

            return ret;
        }

        /// <summary>
        /// Run the operation with Progress Bar Dialog
        /// Should be overridden by derived class
        /// </summary>
        /// <param name="argument">Param if any</param>
        /// <param name="monitor">Progress monitor associated with the operation</param>
        /// <returns>operation result. One of OPERATION_* values</returns>
        protected abstract int WorkerRun(Object argument, IProgressMonitor monitor);

        /// <summary>
        /// Should be overridden by derived class if done monitoring required
        /// </summary>
        protected virtual void WorkerCompleted(
                              Object argument,
                              int result,
                              bool wasCancelled,
                              Exception exception
                              )
        {
            if (exception != null)
                ExceptionHandler.HandleException(JazzScmScciResourcesUtil.GenericErrorTitle,
                                                 JazzScmScciResourcesUtil.GenericErrorMessage,
                                                 exception);
        }

        #endregion       

        #region Public entry points

        /// <summary>
        /// Title of the operation
        /// </summary>
        protected virtual String OperationTitle
        {
            get { return string.Empty; }
        }
        #endregion  

        #region Events

        /// <summary>
        /// Runs on the runner's completion thread; it only records the outcome and wakes Execute,
        /// which then calls WorkerCompleted on its own thread.
        /// </summary>
        private void WorkerCompletedInternal(
                      Object argument,
                      int result,
                      bool wasCancelled,
                      Exception exception)
        {
            string text;

            if (exception != null)
            {
                text = String.Format("Exception while execution {0} operation: {1}. Callstack: {2}",
                                     DialogTitle, exception, exception.StackTrace);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, text);
                
            }
            if (wasCancelled)
            {
                text = String.Format("Operation {0} cancelled", DialogTitle);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, text);                                
            }
            
            // A cancel always overrides the worker's own result code, so callers see
            // OPERATION_CANCELLED.
            result = wasCancelled ? OPERATION_CANCELLED : result;

            // The results are stored before the lock is taken; the lock release and Execute's lock
            // acquire make them visible to the waiting thread.
            m_argument = argument;
            m_result = result;
            m_wasCancelled = wasCancelled;
            m_exception = exception;
            lock (m_syncObject) //volatile does not work because it will be read in other thread
            {
                // The flag guards against a pulse that fires before Execute starts waiting;
                // without it the waiter could miss the wake-up.
                m_testSync = true;
                Monitor.Pulse(m_syncObject);
            }
        }
        #endregion

        #region Operation Execution
        /// <summary>
        /// Execute the operation startand shows progress dialog (only cancel button)
        /// This dialog is not modal and it will block its invoking call
        /// </summary>
        public int Execute(Object data)
        {
            // A new viewer is created on every call with no parent, so the progress dialog is not
            // owned by any window.
            this.ProgressViewer = this.GetProgressViewer(null, this.DialogTitle);
            OperationRunner<Object, int> runner = new OperationRunner<Object, int>(this.ProgressViewer);
            // Cancelling is turned off, so wasCancelled is expected to stay false in normal runs.
            runner.IsBlocking = true;
            runner.CanCancel = false;
            // Reset before Run so a second Execute on the same object does not return at once with
            // the previous result.
            m_testSync = false;
            runner.Run(
                new OperationRunner<Object, int>.RunWithProgress(WorkerRun),
                data,
                new OperationRunner<Object, int>.RunCompleted(WorkerCompletedInternal)
            );

            lock (m_syncObject) //volatile does not work because it will be read in other thread
            {
                while (!m_testSync)
                {
                    // The 3-second timeout only makes the loop recheck the flag; there is no
                    // overall limit, so a completion callback that never fires blocks forever.
                    Monitor.Wait(m_syncObject, 3000);
                }
            }
            // Called after the wait, so overrides see the final result and any exception on the
            // caller's thread.
            WorkerCompleted(
                            m_argument, 
                            m_result,
                            m_wasCancelled,
                            m_exception);

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, string.Format("BaseOperation.Execute(): Operation Result = {0}", m_result));

            return m_result;
        }

        #endregion
    }
}
