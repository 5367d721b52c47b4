using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /**
     * Allows an RTC user to copy non-filesystem object URLs to the clipboard.
     */
    public class CopyUrlTextChangeSetMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if(selection.AreAllOfType(typeof(ChangeSetWrapper))) 
            { 
                // Only the first selected change set's view context is checked and passed as the
                // command parameter.
                var changeSet = ((object[])selection.SelectedElements)[0] as ChangeSetWrapper;

                // Don't build a menu item if this is an activity change set
                WrapperViewContext? changeSetViewContext = changeSet.ViewHint;
                if (changeSetViewContext.HasValue &&
                    changeSetViewContext == WrapperViewContext.ActivityDefault)
                {
                    return;
                }

                // Don't allow multi-selection, since there is no obvious behavior that can be expected.
                // E.g., do we concatenate the URLs together? Do we allow them to be separated by
                // some delimiter character (e.g., comma or semicolon), or by a newline? Since there is
                // no obvious behavior, we'll just disallow it.
                if (changeSetViewContext.HasValue &&
                    changeSetViewContext == WrapperViewContext.WorkspaceDefault &&
                        selection.Count > 1)
                {
                    return;
                }

                var replaceWithMenuItem = new ContributedMenuItem
                {
                    Header =
                        FilesystemUILibraryResources.CopyUrl_Menu,
                    MenuGroup = MenuGroup.Reload,
                    Relevance = 10,
                    Command =
                        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CopyChangeSetUri,
                    CommandParameter = changeSet,
                    IsEnabled = (selection.Count == 1)
                };

                replaceWithMenuItem.CommandBindings.Add(CreateCopyURLCommandBinding());

                result.Add(replaceWithMenuItem);
            }
        }

        private static CommandBinding CreateCopyURLCommandBinding()
        {
            return new CommandBinding(
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CopyChangeSetUri,
                    CmdExecuted_CopyURL, CmdCanExecute_CopyURL);
        }

        private static void CmdCanExecute_CopyURL(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; the menu item's IsEnabled already restricts it to a single
            // selection.
            e.CanExecute = true;
        }

        private static void CmdExecuted_CopyURL(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var cs = e.Parameter as ChangeSetWrapper;
                if (cs != null)
                {
                    // Copy the URL for the change set
                    ClipboardUtils.CopyUrlToClipboard(cs.GetWebURI());
                }
            }
            catch (Exception ex)
            {
                var md = new MessageDetails(ex.Message);                
                MessageDialog.Error(CommonMessages.ERROR_TITLE, md);
            }
        }
    }
}
