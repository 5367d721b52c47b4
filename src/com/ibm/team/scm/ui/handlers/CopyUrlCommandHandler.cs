/*
 * Copies a repository web link for a workspace or snapshot to the clipboard when the CopyUrl
 * command runs. The handler is built around one wrapper; Binding hands WPF a CommandBinding that
 * ties the command to CmdExecuted and CmdCanExecute, and GetUrl builds the link from the wrapper's
 * repository URL, its kind and its item id.
 */
using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;


namespace com.ibm.team.scm.ui.handlers
{
    public class CopyUrlCommandHandler
    {
        private readonly Wrapper wrapper;
        private readonly DependencyObject parent;

        public CopyUrlCommandHandler(Wrapper wrapper, DependencyObject parent)
        {
            this.wrapper = wrapper;
            this.parent = parent;
        }

        public CommandBinding Binding
        {
            get
            {
                // With no wrapper, no binding is produced at all and the property returns null.
                if (wrapper == null)
                {
                    return null;
                }
                return new CommandBinding(SCMUILibraryCommands.CopyUrl, CmdExecuted, CmdCanExecute);
            }
        }


        private void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = wrapper != null;
        }


        /// <summary>
        /// Any exception while building the link or writing the clipboard is shown in an error
        /// dialog instead of leaving the command handler.
        /// </summary>
        private void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (wrapper != null)
                {
                    ClipboardUtils.CopyToClipboardAsText(GetUrl(wrapper));
                }
            }
            catch (Exception ex)
            {
                MessageDetails details = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
            }
        }

        private static string GetUrl(Wrapper wrapper)
        {
            string separator;
            // The base always ends in a single added slash: a repository URL of R becomes R/,
            // while R/ is kept unchanged.
            if (wrapper.RepositoryURL.EndsWith("/"))
            {
                separator = wrapper.RepositoryURL;
            }
            else
            {
                separator = wrapper.RepositoryURL + "/";
            }
            
            string type = "Workspace";
            string oid = null;
            // Workspaces keep the default type and snapshots use BaselineSet; any other wrapper
            // kind keeps Workspace with a null id, which string.Format renders as empty text.
            if (wrapper is WorkspaceWrapper)
            {
                oid = ((WorkspaceWrapper)wrapper).ItemId;
            }
            else if (wrapper is SnapshotWrapper)
            {
                type = "BaselineSet";
                oid = ((SnapshotWrapper)wrapper).ItemId;
            }

            // For a base of R/ and a snapshot with item id X, the result is
            // R/resource/itemOid/com.ibm.team.scm.BaselineSet/X.
            return string.Format("{0}resource/itemOid/com.ibm.team.scm.{1}/{2}", separator, type, oid);
        }
    }
}
