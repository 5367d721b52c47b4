/*
 * Builds a modal message dialog for a Status. The base dialog shows the status message, an icon
 * chosen from the status severity, and a single OK button. When the status carries an exception, a
 * text block with a hyperlink is added as the dialog content. Clicking that link passes control to
 * SaveLogFiles.SaveLogs, and the block is disabled for the duration of that call.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Interop;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Dialog that displays information concerning an error or a severe status.
    /// </summary>
    public class ErrorDialog : BasicMessageDialog
    {
        private readonly Status errorStatus;
        /// <summary>
        /// Set by CreateDialogContent so the click handler can reach the block that holds the link.
        /// It stays null when no content was created.
        /// </summary>
        private TextBlock localSaveLogCopy = null;

        /// <summary>
        /// Constructor for error status.
        /// </summary>
        /// <param name="parent">the parent window</param>
        /// <param name="dialogTitle">window title</param>
        /// <param name="errorStatus">the error status</param>
        public ErrorDialog(DependencyObject parent, string dialogTitle, Status errorStatus)
            : base(parent, dialogTitle, errorStatus.Message, GetIcon(errorStatus), OK, MessageBoxResult.OK)
        {
            this.errorStatus = errorStatus;

            // The log link is only offered when an exception lies behind the status. Otherwise the
            // dialog shows just the message.
            if (errorStatus.Exception != null)
                SetDialogContent(CreateDialogContent());

            AutomationProperties.SetAutomationId(this, "RtcNet_ErrorDialog");
        }

        /// <summary>
        /// ERROR and WARNING map to their system icons. INFORMATION and any other severity fall
        /// back to the information icon.
        /// </summary>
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

        private FrameworkElement CreateDialogContent()
        {
            TextBlock localSaveLog = new TextBlock();
            localSaveLog.HorizontalAlignment = HorizontalAlignment.Stretch;
            localSaveLog.VerticalAlignment = VerticalAlignment.Stretch;
            AutomationProperties.SetAutomationId(localSaveLog, "ErrorDialog_details_labeltext");

            Hyperlink zipText = new Hyperlink(new Run(UiUtilsResources.ErrorDialog_ZipLogs));

            zipText.Name = "Details";
            zipText.Click += Link_Clicked;
            AutomationProperties.SetAutomationId(zipText, "ErrorDialog_details_link_label");

            localSaveLog.Inlines.Add(zipText);
            // Kept so Link_Clicked can disable and re-enable this same block around the save.
            localSaveLogCopy = localSaveLog;

            return localSaveLog;
        }


        /// <summary>
        /// Disables the link's text block while SaveLogs runs so it can't be clicked again
        /// mid-save, then enables it once the call returns.
        /// </summary>
        private void Link_Clicked(object sender, RoutedEventArgs e)
        {
            localSaveLogCopy.IsEnabled = false;
            SaveLogFiles.SaveLogs(sender, e, true);
            if(localSaveLogCopy != null)
                localSaveLogCopy.IsEnabled = true;
        }
    }
}
