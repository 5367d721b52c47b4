/*
 * Binds the show-history command to an operation history input built from either a component or a
 * workspace. Exactly one of the two wrappers is set, depending on which constructor was used.
 * PerformExecute builds the input from whichever wrapper is present, and EvaluateCanExecute
 * enables the command under rules that depend on that same choice. It uses the component history
 * titles and messages.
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
    public class OperationHistoryHandler : CommandHandler
    {
        private readonly IHistoryViewPackage historyViewPackage;
        private readonly ComponentWrapper componentWrapper;
        private readonly WorkspaceWrapper workspaceWrapper;

        public OperationHistoryHandler(IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper)
            : base(null, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = componentWrapper;
            this.workspaceWrapper = null;
        }

        public OperationHistoryHandler(IHistoryViewPackage historyViewPackage, WorkspaceWrapper workspaceWrapper)
            : base(null, HistoryCommands.ShowHistoryView)
        {
            this.historyViewPackage = historyViewPackage;
            this.componentWrapper = null;
            this.workspaceWrapper = workspaceWrapper;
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
        /// The component is checked first, so the workspace wrapper is only used when the handler
        /// was built for a workspace.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            OperationHistoryInput input = null;
            if(componentWrapper != null)
            {
                input = new OperationHistoryInput(componentWrapper);
            }
            else
            {
                input = new OperationHistoryInput(workspaceWrapper);
            }

            if (historyViewPackage != null)
            {
                historyViewPackage.ShowHistory(input);
            }
        }

        /// <summary>
        /// Component handlers follow the same rules as ComponentHistoryHandler: the component must
        /// belong to a workspace and must not be marked as locally removed. A workspace handler is
        /// always enabled. A handler built with a null wrapper through either constructor is
        /// disabled.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if(componentWrapper != null)
            {
                if(componentWrapper.WorkspaceWrapper == null)
                {
                    return false;
                }

                ComponentSyncDTO componentDTO = componentWrapper.DescribingDTO as ComponentSyncDTO;

                return(componentDTO == null || !componentDTO.LocalRemovedType);
            }

            if(workspaceWrapper != null)
            {
                return true;
            }
            return false;
        }
    }
}
