using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui.commandbindings {
	/// <summary>
	/// Base class for basic action implemented as menu commands bound with controls that encapsulates details
	/// on how to run an operation in the background and display progress to the user.
	/// </summary>
	[Obsolete("Use OperationCommandHandler instead")]
	public abstract class AbstractCommandBinding : CommandBinding {

		/// <summary>
		/// Title of the action. This is used for the menu item, tooltips, button names and next to these
		/// while the status is occurring.
		/// </summary>
		protected abstract string ActionTitle { get; }

		/// <summary>
		/// Error message is the result of an error occurring during the operation.
		/// </summary>
		protected abstract string ErrorMessage { get; }

		/// <summary>
		/// Called when the menu item is invoked. It's the responsibility of this method
		/// to return a background operation to be ran and information associated 
		/// with what user interface to update while the background operation is occurring.
		/// Returning null means that no operation will be run and the command will be canceled.
		/// </summary>
		protected abstract AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea);

		/// <summary>
		/// Wires the handlers at construction, so subclasses get CanExecute and Executed without
		/// registering anything.
		/// </summary>
		protected AbstractCommandBinding( DependencyObject parentControl, ICommand command ) : base( command ) {
			ParentControl = parentControl;
			CanExecute += new CanExecuteRoutedEventHandler(CmdCanExecute);
			Executed += new ExecutedRoutedEventHandler(CmdExecuted);
		}

		protected DependencyObject ParentControl { get; set; }

		protected void CmdCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			args.CanExecute = EvaluateCanExecute(sender, args);
		}

		/// <summary>
		/// Event handler that gets invoked when the a menu item is invoked. Starts the operation
		/// and displays status while the operation continues.
		/// </summary>
		protected void CmdExecuted(Object sender, ExecutedRoutedEventArgs ea) {
			
			// Exceptions from CreateOperation or from starting the runner are reported through
			// ExceptionHandler instead of propagating into command routing.
			try {
				AbstractOperation operation = CreateOperation(sender, ea);
				if ( operation == null) {
					// A null operation cancels silently. In that case ea.Handled stays false, so
					// routing can continue.
					return;
				}

				RunOperationWithProgressViewer( operation );
			}
			catch (Exception e) {
				ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
			}
			// Reached after a started run or a handled exception, marking the command as consumed.
			ea.Handled = true;
		}

		protected void RunOperationWithProgressViewer(AbstractOperation operation) {
			// Each execution gets its own progress dialog titled with ActionTitle.
			IProgressViewer viewer = new ProgressMonitorDialog(ParentControl, ActionTitle);
			OperationRunner<AbstractOperation, Boolean> operationRunner = new OperationRunner<AbstractOperation, Boolean>(viewer);
			operationRunner.Run(
				RunOperationInBackground,
				operation,
				RunCompleted);
		}

		/// <summary>
		/// Called on a background thread by the operation runner.
		/// When the users selects refresh, the operation runs on a thread in this method.
		/// </summary>
		protected virtual bool RunOperationInBackground(AbstractOperation operation, IProgressMonitor monitor) {
			return operation.Run( monitor );
		}

		/// <summary>
		/// Called back on the main thread while the UI remains locked. All UI operations must be performed
		/// on the main thread in aggregation with System.Winforms.Control
		/// This method is overridable through the run parameters and if not overridden
		/// this method is called.
		/// </summary>
		/// <param name="result">indicates whether or not the operation succeeded</param>
		protected virtual void RunCompleted(AbstractOperation operation, Boolean result, bool cancelled, Exception error) {
			// Cancellation is silent: no error and no HandleDilemma.
			if (cancelled) {
				return;
			}

			// Something weird happened, if we're here we certainly ought to have an error in our operation.
			if (error != null) {
				// The error's own message is preferred, and ErrorMessage is used only when that
				// message is empty.
				if (!String.IsNullOrEmpty(error.Message)) {
					ExceptionHandler.Handle(ParentControl, ActionTitle, error.Message, error);
				}
				else {
					// Display the error message associated with this plugin, the operation had no message itself
					ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, error);
				}
			}
			else if (!result) {
				// the operation failed. Attempt to recover if we can from the failure
				// prompting the user for changes they might be able to make
				try {
					HandleDilemma(operation);
				}
				catch (Exception e) {
					// We choked on the error handling code.
					ExceptionHandler.Handle(ParentControl, ActionTitle, ErrorMessage, e);
				}
			}
		}

		/// <summary>
		/// Typically an action has a default operation result, this may occur if the user cancels the operation,
		/// or if the operation irrecoverably fails. In this method you can examine the operation status to 
		/// determine the appropriate response prompting the user, asking them to login, etc..
		/// </summary>
		protected virtual void HandleDilemma(AbstractOperation operation) {
		}

		/// <summary>
		/// Determines whether or not a menu item is enabled based on the current selection
		/// and the implementation of this method in subclasses. Defaults to true.
		/// </summary>
		protected virtual bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args) {
			// Enabled by default. Override this to depend on the selection.
			return true;
		}
	}
}
