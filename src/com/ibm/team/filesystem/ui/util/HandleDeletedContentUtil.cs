/*
 * Shows a modal warning dialog, with an OK button, that lists the full path of each deleted
 * shareable.
 */
using System;
using System.Drawing;
using System.Windows;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.util
{
    public class HandleDeletedContentUtil
    {
        public static void ShowMessageForDeletedContentShareables(DependencyObject parent, ShareableDTO[] deletedShareables, String title, String message)
        {
            String[] deletedShareableMessages = new String[deletedShareables.Length];
            int j = 0;
            foreach (ShareableDTO s in deletedShareables)
            {
                PathDTO p = s.RelativePath;
                String pathString = s.SandboxPath;
                // Each path starts at the shareable's sandbox path and appends the relative path
                // segments in order; for example, segments "src" and "a.txt" are combined onto the
                // sandbox path one after the other.
                foreach (String seg in p.Segments)
                {
                    pathString = ResilientPath.Combine(pathString, seg);
                }
                deletedShareableMessages[j++] = pathString;
            }
            // The message array has one entry per shareable, in the same order as
            // deletedShareables.
            WPFUtil.ShowModalDialog(new DetailedMultipleMessageDialog(parent, title, message, deletedShareableMessages, SystemIcons.Warning, BasicMessageDialog.OK, System.Windows.MessageBoxResult.OK));
        }
    }
}
