/*
 * Supplies the command binding for opening a contributor's user editor in the web UI; the command
 * is enabled only when its parameter is a ContributorWrapper, and execution passes that parameter
 * to WebUtil.OpenUserEditor.
 */
using System;
using System.Windows.Input;
using System.Windows;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.client;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
    class ContributorObjectCommandHandler
    {
        public static CommandBinding CreateOpenUserEditorCommandBinding()
        {
            return new CommandBinding(TeamArtifactCommands.OpenUserEditorInWebUI,
                                    new ExecutedRoutedEventHandler(CmdExecuted_Open),
                                    new CanExecuteRoutedEventHandler(CmdCanExecute_Open));
        }

        private static void CmdExecuted_Open(Object sender, ExecutedRoutedEventArgs e)
        {
            // The can-execute check keeps this from running with a parameter of another type, so
            // the cast yields the contributor.
            WebUtil.OpenUserEditor(e.Parameter as ContributorWrapper);
        }

        private static void CmdCanExecute_Open(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (e.Parameter is ContributorWrapper);
        }
    }
}
