using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Connects the help buttons and help panels of a page and remembers whether help is shown.
    /// </summary>
    public interface IContextHelpManager
    {
        /// <summary>
        /// Wires the button of the page to the panel and returns the handler that shows it.
        /// </summary>
        IContextHelpAction CreateContextHelpActionHandler(FrameworkElement wizardPage, HelpButton button, ContextHelpPanel helpPanel);

        /// <summary>
        /// True while the user has asked for help, until the panel is closed.
        /// </summary>
        bool IsHelpInvoked { get; set; }
    }
}
