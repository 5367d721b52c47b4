/*
 * Lists named errors and shows the message for the selected entry below the list. The constructor
 * turns each exception into display text in dictionary enumeration order, then sets the dictionary
 * as DataContext before InitializeComponent. Selecting an entry looks its text up by
 * SelectedIndex, so the list must show entries in that same order; with no selection a prompt is
 * shown. Every formed message is also traced at error level with the dialog title and the
 * exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.resources;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Error report dialog
    /// </summary>
    public partial class ErrorReport : RTCWindow
    {
        /// <summary>
        /// Stored before FormErrorMessages runs, because each trace line starts with it.
        /// </summary>
        private String dialogTitle;
        private String[] errorMessages;
        public ErrorReport(String dialogTitle, string message, Dictionary<String, Exception> errors, DependencyObject parent)
        {
            this.dialogTitle = dialogTitle;
            FormErrorMessages(errors);
            this.DataContext = errors;
            InitializeComponent();
            this.Title = this.dialogTitle;
            _Message.Text = message;
            this._List.SelectionChanged += new SelectionChangedEventHandler(WorkspaceSelectionChanged);
            if (this._List.HasItems)
            {
                // Starts with nothing selected, so the prompt text shows first.
                this._List.SelectedIndex = -1;
            }
            this.Text_Block_ErrorMessage.Text = UiUtilsCommonResources.SelectEntryToShowError;
        }

        /// <summary>
        /// shows the error report modally and centered as front window
        /// </summary>
        public void ShowReport()
        {
            WPFUtil.ShowModalDialog(this);
        }
        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WorkspaceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._List.HasItems)
            {
                if (this._List.SelectedItem != null)
                {
                    // SelectedIndex matches the slot filled for the same dictionary entry in
                    // FormErrorMessages.
                    this.Text_Block_ErrorMessage.Text = this.errorMessages[this._List.SelectedIndex];
                    return;
                }
                else
                {
                    this.Text_Block_ErrorMessage.Text = UiUtilsCommonResources.SelectEntryToShowError;
                }
            }
        }

        /**
         * Iterate list of exceptions and extract the needed messages.
         */
        private void FormErrorMessages(Dictionary<String, Exception> errors)
        {
            // One slot per dictionary entry, filled in enumeration order through i.
            this.errorMessages = new String[errors.Count];

            int i = 0;
            foreach (KeyValuePair<String, Exception> pair in errors)
            {
                Exception e = pair.Value;
                String message = e.Message;

                // For repository exceptions, the Problem of each sub-operation in every
                // ProcessAdvise operation is added on its own line.
                if (e is com.ibm.team.repository.TeamRepositoryException)
                {
                    com.ibm.team.repository.TeamRepositoryException tre = e as com.ibm.team.repository.TeamRepositoryException;
                  
                    if (tre.ProcessAdvise != null && tre.ProcessAdvise.Length > 0)
                    {
                        foreach (com.ibm.team.foundation.core.data.OperationData op in tre.ProcessAdvise)
                        {
                            if (op.SubOperations != null && op.SubOperations.Length > 0)
                            {
                                foreach (com.ibm.team.foundation.core.data.SubOperationData subOp in op.SubOperations)
                                {
                                    message = message + "\n" + subOp.Problem;
                                }
                            }
                        }
                    }
                }

                if (e is com.ibm.team.foundation.core.exception.CoreException)
                {
                    com.ibm.team.foundation.core.exception.CoreException ce = e as com.ibm.team.foundation.core.exception.CoreException;
                    // Adds Status.Message after a blank line only when Status is set, the
                    // exception's own message is non-empty and under 1000 characters, and
                    // Status.Message differs from it ignoring case; for example "Save failed"
                    // against "SAVE FAILED" adds nothing.
                    if (ce.Status != null && !String.IsNullOrEmpty(ce.Message) && ce.Message.Length < 1000 && String.Compare(ce.Status.Message, e.Message, true) != 0)
                    {
                        message = message + "\n\n" + ce.Status.Message;
                    }

                    // Same kind of rule for the inner exception, with the length check applied to
                    // the inner message itself.
                    if (ce.InnerException != null && !String.IsNullOrEmpty(ce.InnerException.Message) && ce.InnerException.Message.Length < 1000 && String.Compare(ce.InnerException.Message, e.Message, true) != 0)
                    {
                        message = message + "\n\n" + ce.InnerException.Message;
                    }
                }

                this.errorMessages[i++] = message;
                RTCTrace.Msg(TraceLevel.Error, dialogTitle + ": " + message + ", " + e);
            }
        }
    }
}
