/*
 * Command handler for the history view's back button: it asks the view for its previous input and
 * shows it again. The command is enabled only while GetLastInput returns something, and
 * PerformExecute repeats that check before calling ShowHistory.
 */
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.handlers
{
	///<summary>
    /// Handler containing the logic executed when the user clicks the back button in the History View
	///</summary>
	internal class BackInHistoryHandler : CommandHandler
	{
		private readonly HistoryView historyView;

		public BackInHistoryHandler(HistoryView historyView) : 
            base(historyView, HistoryCommands.BackInHistory)
		{
			this.historyView = historyView;
		}

		/// <summary>
		/// Title and message the base handler uses when reporting a failure of this command.
		/// </summary>
		public override string ActionTitle
		{
			get
			{
                return ScmUIHistoryViewResources.BackInHistory_error_title;
			}
		}

		protected override string ErrorMessage
		{
			get { return ScmUIHistoryViewResources.BackInHistory_error_message; }
		}

		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
		{
		    IHistoryInput lastInput = this.historyView.GetLastInput();
			if (lastInput != null)
		    {
		        historyView.ShowHistory(lastInput);
		    }
		}

		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
		    bool canExecute = false;

            IHistoryInput lastInput = this.historyView.GetLastInput();
			canExecute = lastInput != null;

			return canExecute;
		}
	}
}
