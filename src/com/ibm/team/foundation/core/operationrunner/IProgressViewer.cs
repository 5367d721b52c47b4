using System;
using System.Windows;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Called to show the progress of the job
    /// </summary>
    public interface IProgressViewer
    {
        /// <summary>
        /// Shows the UI for the progress viewer
        /// </summary>
        void Show(Boolean blocking, EventHandler cancelHandler);

        /// <summary>
        /// Starts the progress viewer
        /// </summary>
        void Start();

        /// <summary>
        /// The progress has changed
        /// </summary>
        /// <param name="progressPercentage">A value indicating the percentage of the progress [0,100]</param>
        void ProgressChanged(Double progressPercentage, String task, String subTask);

        /// <summary>
        /// The progress has been completed.
        /// </summary>
        /// <param name="cancelled">A value indicating if the progress was cancelled by the user</param>
        void Finish(Boolean cancelled);

        /// <summary>
        /// Shows an unhandled exception. The progress viewer must show the
        /// exception completely, must provide way to copy and paste the message,
        /// stack trace and error data.
        /// </summary>
        /// <param name="exceptionMessage">The exception message</param>
        void ShowUnhandledException(String exceptionMessage, System.Exception e);
    }
}
