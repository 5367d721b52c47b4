using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// This is an abstract class for implementing
    /// <see cref="Command" /> for an RTC handler to override.
    /// </summary>
    public abstract class CommandHandler
    {
        /// <summary>
        /// This method sets whether the command can execute using <see cref="EvaluateCanExecute" />.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The can execute routed event args.</param>
        protected void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Called by WPF command routing to enable or disable the command. The answer comes
            // from EvaluateCanExecute, which returns true unless a subclass overrides it.
            args.CanExecute = EvaluateCanExecute(sender, args);
        }

        /// <summary>
        /// This method calls <see cref="Execute" />.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="ea">The executed routed event args.</param>
        protected void CmdExecuted(object sender, ExecutedRoutedEventArgs ea)
        {
            Execute(sender, ea);
            // Marks the routed command handled so it stops bubbling to outer bindings. Execute
            // catches every exception itself, so this is also reached after a failure it has
            // handled.
            ea.Handled = true;
        }

        /// <summary>
        /// Shared by routed execution and ExecuteCommandExplicitly. Failures are not passed on to
        /// the caller. Reflection wrappers are only logged; every other exception is shown through
        /// ExceptionHandler with this command's title and error message.
        /// </summary>
        private void Execute(object sender, ExecutedRoutedEventArgs ea)
        {
            try
            {
                RTCTrace.Msg(TraceLevel.Info, "### Executing... " + ToString());
                PerformExecute(sender, ea);
            }
            catch (TargetInvocationException e)
            {
                // TargetInvocationException wraps Exceptions when invoking through reflection. 
                // Since these exceptions might have also been forwarded already to the user, we just log and swallow here		
                RTCTrace.Msg(TraceLevel.Error, "Target invocation exception " + e);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(ParentControl, ActionTitle, ErrorMessage, e);
            }
        }

        /// <summary>
        /// The title of the command and it's operations
        /// e.g. New Work Item
        /// </summary>
        public abstract String ActionTitle { get; }

        /// <summary>
        /// When an exception is encountered this error message will notify the user
        /// e.g. New Work Item encountered a problem.
        /// </summary>
        protected abstract String ErrorMessage { get; }

        /// <summary>
        /// This method is responsible for running the command
        /// </summary>
        /// <param name="sender">The sender of the command</param>
        /// <param name="args">The executed routed event args</param>
        protected abstract void PerformExecute(object sender, ExecutedRoutedEventArgs args);

        /// <summary>
        /// Constructor for passing in the parent and command
        /// </summary>
        /// <param name="parentControl">The parent of the command</param>
        /// <param name="command">The command associated with the handler</param>
        protected CommandHandler(DependencyObject parentControl, ICommand command)
        {
            ParentControl = parentControl;
            Command = command;
        }

        /// <summary>
        /// The parent of the command this handler replaces.
        /// </summary>
        protected DependencyObject ParentControl { get; set; }

        /// <summary>
        /// The command associated with this handler
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// This method evaluates if the command can execute
        /// </summary>
        /// <param name="sender">The sender of the command</param>
        /// <param name="args">The event args for determining if the command can execute</param>
        /// <returns>true if the command can execute otherwise false</returns>
        protected virtual bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return true;
        }

        /// <summary>
        /// This method connects the command to the routed events for Execution and evaluating if can execute should be called
        /// </summary>
        public CommandBinding Binding
        {
            get
            {
                // A new binding is built on every read, so each access returns a separate
                // instance. Adding it twice to a CommandBindings collection registers the handlers
                // twice.
                return new CommandBinding(Command, CmdExecuted, CmdCanExecute);
            }
        }

        /// <summary>
        /// Explicitly execute the command for a sender.
        /// </summary>
        /// <param name="sender">The explicit sender of the command.</param>
        public virtual void ExecuteCommandExplicitly(object sender)
        {
            // There is no routed event here, so PerformExecute overrides must accept a null args
            // value.
            Execute(sender, null);
        }
    }

}
