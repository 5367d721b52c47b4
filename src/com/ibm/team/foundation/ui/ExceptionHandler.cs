using System;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.core.events;
using com.ibm.team.repository;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.exception;
using System.Windows;
using System.Drawing;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui.resources;
using System.Diagnostics;


namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Handles CoreExceptions and other exceptions.
    /// </summary>
    public class ExceptionHandler
    {

        /// <summary>
        /// Handles given exception. Will display dialogs and log the error using the framework trace.
        /// </summary>
        /// <param name="parentWindow">parent window</param>
        /// <param name="dialogTitle">the dialog title</param>
        /// <param name="dialogMessage">the dialog message</param>
        /// <param name="e">the exception that occured</param>
        public static void HandleException(DependencyObject parentWindow,
                                           string dialogTitle,
                                           string dialogMessage,
                                           Exception e
            )
        {
            // Logged before any dialog is shown, so the error is traced even when the advise path
            // returns early.
            RTCTrace.Msg(TraceLevel.Error, dialogTitle + ": " + dialogMessage + ", " + e);
            if (e is TeamRepositoryException)
            {
                TeamRepositoryException tre = e as TeamRepositoryException;
                // Process advice takes precedence. If the mediator reports it handled the advice,
                // nothing is shown. Otherwise only the advise dialog is shown, never the general
                // error dialog.
                if (tre.ProcessAdvise != null && tre.ProcessAdvise.Length > 0)
                {
                    bool alreadyHandled =
                        CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(tre.ProcessAdvise);
                    if (alreadyHandled)
                        return;
                    ErrorDialogForAdvises ed = new ErrorDialogForAdvises(parentWindow, dialogTitle, tre.ProcessAdvise);
                    WPFUtil.ShowModalDialog(ed);
                    return;
                }
            }
            // A CoreException message is used only if it is non-empty and shorter than 1000
            // characters. Otherwise the caller's message is kept, for example for a 1500-character
            // message.
            if (e is CoreException && !String.IsNullOrEmpty(e.Message) && e.Message.Length < 1000)
            {
                dialogMessage = e.Message;
                CoreException coreException = e as CoreException;
                if (coreException.Status != null && !String.IsNullOrEmpty(coreException.Message))
                {
                    RTCTrace.Msg(TraceLevel.Error, coreException);
                    // Appended only when it differs from e.Message ignoring case. For example,
                    // "Save failed" and "save failed" count as equal and are not repeated.
                    if (coreException.Message.Length < 1000 &&
                        0 != String.Compare(coreException.Status.Message, e.Message, true))
                    {
                        dialogMessage = dialogMessage + "\n\n" + coreException.Status.Message;
                    }
                }
                // The inner message follows the same rules: non-empty, under 1000 characters, and
                // not equal to e.Message ignoring case. Each accepted part is separated by a blank
                // line.
                if (coreException.InnerException != null &&
                    !String.IsNullOrEmpty(coreException.InnerException.Message) &&
                    coreException.InnerException.Message.Length < 1000 &&
                    0 != String.Compare(coreException.InnerException.Message, e.Message, true))
                {
                    dialogMessage = dialogMessage + "\n\n" + coreException.InnerException.Message;
                }
            }
            Severity severity = SeverityOf(e);
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        /// <summary>
        /// Handles given exception.
        /// Will display dialogs and log the error using the framework trace.
        /// </summary>
        /// <param name="dialogTitle">the dialog title</param>
        /// <param name="dialogMessage">the dialog message</param>
        /// <param name="e">the exception that occured</param>
        public static void HandleException(
            string dialogTitle,
            string dialogMessage,
            Exception e
            )
        {
            HandleException(null, dialogTitle, dialogMessage, e);

        }

        /// <summary>
        /// Handles given exception.
        /// Will display dialogs and log the error using the framework trace.
        /// </summary>
        /// <param name="parentWindow">parent window</param>
        /// <param name="dialogTitle">the dialog title</param>
        /// <param name="dialogMessage">the dialog message</param>
        /// <param name="e">the exception that occured</param>
        public static void Handle(DependencyObject parentWindow,
            string dialogTitle,
            string dialogMessage,
            Exception e)
        {
            HandleException(parentWindow, dialogTitle, dialogMessage, e);
        }

        /// <summary>
        /// Handles given exception.
        /// Will display dialogs and log the error using the framework trace.
        /// </summary>
        /// <param name="dialogTitle">the dialog title</param>
        /// <param name="dialogMessage">the dialog message</param>
        /// <param name="e">the exception that occured</param>
        public static void Handle(
            string dialogTitle,
            string dialogMessage,
            Exception e
            )
        {
            Handle(null, dialogTitle, dialogMessage, e);
        }


        /// <summary>
        /// This method is only there for legacy purposes. Use DisplayException.
        /// </summary>
        public static void DisplayExceptionInDialog(DependencyObject parentWindow, string dialogTitle, string dialogMessage, Exception e)
        {
            // Logged at Info level, unlike HandleException, and the status and inner messages are
            // never merged into the text.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, dialogTitle + ": " + dialogMessage + ", " + e);
            if (e is CoreException && !String.IsNullOrEmpty(e.Message) && e.Message.Length < 1000)
            {
                dialogMessage = e.Message;
            }
            Severity severity = SeverityOf(e);
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        /// <summary>
        /// Displays the given exception in a dialog and logs it using the framework trace.
        /// </summary>
        public static void DisplayException(DependencyObject parentWindow, string dialogTitle, string dialogMessage, Exception e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, dialogTitle + ": " + dialogMessage + ", " + e);
            if (e is CoreException && !String.IsNullOrEmpty(e.Message) && e.Message.Length < 1000)
            {
                dialogMessage = e.Message;
            }
            Severity severity = SeverityOf(e);
            DisplayErrorWarningSevereException(parentWindow, dialogTitle, severity, dialogMessage, e);
        }

        /// <summary>
        /// A CoreException with a Status takes its severity from that Status. Every other
        /// exception is shown as ERROR.
        /// </summary>
        private static Severity SeverityOf(Exception e)
        {
            return e is CoreException && ((CoreException)e).Status != null ? ((CoreException)e).Status.Severity : Severity.ERROR;
        }

        /// <summary>
        /// Displays the given exception in a dialog depending on the propagated severity. ERROR will display an
        /// error message, warning a warning message and every other severity a normal message box.
        /// </summary>
        /// <param name="parentWindow">parent window</param>
        /// <param name="dialogTitle">dialog title</param>
        /// <param name="severity">the severity of the exception</param>
        /// <param name="dialogMessage">message to display</param>
        /// <param name="e">the exception</param>
        public static void DisplayErrorWarningSevereException(DependencyObject parentWindow, string dialogTitle, Severity severity, string dialogMessage, Exception e)
        {
            BasicMessageDialogWithDetails dialog = null;
            // This Status is built only to choose the icon through GetIcon.
            Status status = new Status(severity, dialogMessage, e);
            MessageDetails messageDetails = null; 
       
            if (severity == Severity.ERROR)
            {
                // Prefixed with the server-error text and a space. For example, "Connection lost"
                // becomes SERVER_ERROR + " " + "Connection lost".
                dialogMessage = UiUtilsResources.SERVER_ERROR + " " + dialogMessage;
                messageDetails = new MessageDetails(dialogMessage, UiUtilsResources.SERVER_ERROR_MessageId, null, null);
                dialog = new BasicMessageDialogWithDetails(parentWindow, dialogTitle, messageDetails, GetIcon(status), e);

                com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            }
            else if (severity == Severity.WARNING)
            {
                dialogMessage = UiUtilsResources.SERVER_WARNING + " " + dialogMessage;
                messageDetails = new MessageDetails(dialogMessage, UiUtilsResources.SERVER_WARNING_MessageId, null, null);
                dialog = new BasicMessageDialogWithDetails(parentWindow, dialogTitle, messageDetails, GetIcon(status), e);

                com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            }
            else if (severity == Severity.INFORMATION)
            {
                dialogMessage = UiUtilsResources.SERVER_INFO + " " + dialogMessage;
                messageDetails = new MessageDetails(dialogMessage, UiUtilsResources.SERVER_INFORMATION_MessageId, null, null);
                dialog = new BasicMessageDialogWithDetails(parentWindow, dialogTitle, messageDetails, GetIcon(status), e);
                com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            }
            else
            {
                // Severities other than ERROR, WARNING and INFORMATION are shown without a prefix
                // or message id.
                messageDetails = new MessageDetails(dialogMessage, null, null, null);
                dialog = new BasicMessageDialogWithDetails(parentWindow, dialogTitle, messageDetails, GetIcon(status), e);
                com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(dialog);
            }            
        }

        private static System.Drawing.Icon GetIcon(Status status)
        {
            switch (status.Severity)
            {
                case Severity.ERROR:
                    return SystemIcons.Error;
                case Severity.WARNING:
                    return SystemIcons.Warning;
                default:
                    return SystemIcons.Information;
            }
        }

    }
}
