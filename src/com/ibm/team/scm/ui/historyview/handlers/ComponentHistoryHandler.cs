/*
 * Binds the show-history command to a component: on execution it wraps the component as a
 * change-set history input and asks the history view package to show it. The command is enabled
 * only for a component that belongs to a workspace and is not marked as locally removed.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class ComponentHistoryHandler : CommandHandler
    {
        private readonly IHistoryViewPackage historyViewPackage;
        private readonly ComponentWrapper componentWrapper;

        public ComponentHistoryHandler(IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper)
            : base(null, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = componentWrapper;
        }

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.ComponentHistoryBinding_error_title; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.ComponentHistoryBinding_error_message; }
        }

        /// <summary>
        /// When there is no package, the input is built but nothing is shown.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            ChangeSetsFromComponent input = new ChangeSetsFromComponent(componentWrapper);

            if (historyViewPackage != null)
            {
                historyViewPackage.ShowHistory(input);
            }
        }

        /// <summary>
        /// A component that is not in a workspace disables the command. A describing DTO that is
        /// not a ComponentSyncDTO leaves the command enabled. Only a ComponentSyncDTO with
        /// LocalRemovedType set turns it off.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if(componentWrapper.WorkspaceWrapper == null)
            {
                return false;
            }

            ComponentSyncDTO componentDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;

            return(componentDTO == null || !componentDTO.LocalRemovedType);
        }
    }
}
