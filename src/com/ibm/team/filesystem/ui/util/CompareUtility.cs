/*
 * Reports a failed launch of the external compare tool in an OK/Cancel box and, on OK, opens the
 * external compare options dialog on the shared OpenCompareEditor.Options so the tool settings can
 * be changed.
 */
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System.Windows;

namespace com.ibm.team.filesystem.ui.util
{
    public class CompareUtility
    {
        public static void HandleExternalCompareFailure(OpenCompareEditor.ExternalCompareOptionsError compareError)
        {
            // A null error means there is nothing to report, and no dialog is shown.
            if (compareError != null)
            {
                MessageBoxResult result = MessageDialog.OkCancel(compareError.ErrorTitle, compareError.ErrorMessage, MessageBoxResult.OK);
                if (result == MessageBoxResult.OK)
                {
                    WPFUtil.ShowModalDialog(new ExternalCompareOptionsDialog(OpenCompareEditor.Options));
                }
            }
        }
    }
}
