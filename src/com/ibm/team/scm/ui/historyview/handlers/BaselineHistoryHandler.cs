/*
 * Command handler that opens the baseline history of one component in the history view. Executing
 * it wraps the component in a BaselineResultInput and passes it to the view package; the base
 * class receives no parent control.
 */
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.ui.historyview.handlers
{
	public class BaselineHistoryHandler : CommandHandler
	{
		private readonly IHistoryViewPackage historyViewPackage;
		private readonly ComponentWrapper componentWrapper;
		public BaselineHistoryHandler(IHistoryViewPackage historyViewPackage, ComponentWrapper componentWrapper) :
            base(null, HistoryCommands.ShowBaselines)
		{
			this.historyViewPackage = historyViewPackage;
			this.componentWrapper = componentWrapper;
		}

		public override string ActionTitle
		{
            get
            {
                return ScmUIHistoryViewResources.BaselineHistoryBinding_error_title;
            }
		}

		protected override string ErrorMessage
		{
            get
            {
				return ScmUIHistoryViewResources.BaselineHistoryBinding_error_message;
			}
		}

        protected override void PerformExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
    	{
            IHistoryInput input = new BaselineResultInput(componentWrapper);
            historyViewPackage.ShowHistory(input);
    	}

        /// <summary>
        /// Enabled unless the describing DTO is a ComponentSyncDTO flagged as locally removed. Any
        /// other DTO type, or none, leaves the command enabled.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args)
        {
            ComponentSyncDTO comp = componentWrapper.DescribingDTO as ComponentSyncDTO;
            return comp == null || !comp.LocalRemovedType;
        }
	}
}
