using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// What a help button does when it is clicked and when its help panel closes.
    /// </summary>
    public interface IContextHelpAction
    {
        /// <summary>
        /// Shows the help.
        /// </summary>
        void Help();

        /// <summary>
        /// Called when the help panel closes.
        /// </summary>
        void OnHelpClosing();

        /// <summary>
        /// Connects the handler to its page, button and panel.
        /// </summary>
        void SetupHelpSystem(FrameworkElement parentControl, HelpButton button, ContextHelpPanel helpPanel);

        /// <summary>
        /// Sets the manager that tracks whether help is shown.
        /// </summary>
        void SetHelpManager(IContextHelpManager manager);
    }
}
