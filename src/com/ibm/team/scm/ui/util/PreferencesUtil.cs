/*
 * Asks the user to confirm an ignore-and-remove action before pending changes to the given paths
 * are lost, and skips the question when the do-not-ask choice stored under the IgnoreAndRemove key
 * is set.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs.preferences;
using Alias = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using System.Drawing;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    ///  Utility class to have user's preferences dialog handling
    /// </summary>
    public class PreferencesUtil
    {
        private const string IGNORE_STORE_NAME = "IgnoreAndRemove";

        /// <summary>
        /// Gives user a chance to confirm changes lost if ignore and remove resources
        /// </summary>
        /// <param name="paths">resource paths</param>
        public static bool ConfirmPendingChanges(IList<String> paths)
        {
            DoNotAskAgainCheckbox cb = new DoNotAskAgainCheckbox(IGNORE_STORE_NAME, Alias.DONT_SHOW_AGAIN);
            // A stored do-not-ask choice confirms at once, without checking for pending changes.
            if (cb.DoNotShowAgain())
            {
                return true;
            }

            // Without pending changes there is nothing to lose, so no dialog appears and the
            // action is confirmed.
            if (FilesystemUtil.HasPendingChanges(paths))
            {
                BasicMessageDialog bmd = new BasicMessageDialog(null, Alias.IGNORE_AND_REMOVE, Alias.IGNORE_AND_REMOVE_MESSAGE, SystemIcons.Question, BasicMessageDialog.OK_Cancel, System.Windows.MessageBoxResult.Cancel);
                bmd.SetDialogContent(cb.CreateDialogContent());
                WPFUtil.ShowModalDialog(bmd);
                // Cancel is the default, so any result other than OK declines.
                if (bmd.Result != System.Windows.MessageBoxResult.OK)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
