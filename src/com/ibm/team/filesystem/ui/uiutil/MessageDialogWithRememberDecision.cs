/*
 * Shows a modal message dialog with an added remember-my-decision checkbox tied to a preference
 * key, then returns the button the user chose. The short overload supplies the pending-changes
 * preference store and the default repository preferences file, while the long overload lets
 * callers choose both.
 */
using System.Windows;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.ui.uiutil
{
    public class MessageDialogWithRememberDecision
    {
        #region Public Interface

        public static MessageBoxResult ShowDialogWithRememberDecision(BasicMessageDialog dialog, string prefKey)
        {
            return ShowDialogWithRememberDecision(dialog, prefKey, ScmPreferences.Instance.GetPendingChangesPrefsStoreName, ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName);
        }

        public static MessageBoxResult ShowDialogWithRememberDecision(BasicMessageDialog dialog, string prefKey, string storeName, string prefFileName)
        {
            DoNotAskAgainCheckbox checkBox = new DoNotAskAgainCheckbox(storeName, FilesystemUILibraryResources.RememberMyDecisionText, prefFileName, prefKey, string.Empty);
            // The checkbox content is attached before the modal show so that it is part of what
            // the user sees.
            dialog.SetDialogContent(checkBox.CreateDialogContent());

            WPFUtil.ShowModalDialog(dialog);
            return dialog.Result;
        }
        #endregion
    }
}
