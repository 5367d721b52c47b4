using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// This class is a simple example for a contexthelp manager that
    /// toggles the help panel when the help button is pressed and 
    /// is viewable or a placeholder area should it not exist currently.
    /// </summary>
    public class SimpleContextHelpManager : IContextHelpManager
    {
        private Dictionary<FrameworkElement, IContextHelpAction> helpPanelMap = new Dictionary<FrameworkElement, IContextHelpAction>();

        /// <summary>
        /// Creates a new SimpleContextHelpActionHandler to setup the 
        /// help panels and help buttons.  It also sets up the initial
        /// visibility on construction.
        /// </summary>
        /// <param name="wizardPage">The WizardPage which this manager is built for handling help panels/buttons</param>
        /// <param name="button">The HelpIcon or HelpButton this is connected to</param>
        /// <param name="helpPanel">The ContextHelpPanel which this is connected to.</param>
        /// <returns></returns>
        public IContextHelpAction CreateContextHelpActionHandler(FrameworkElement wizardPage, HelpButton button,ContextHelpPanel helpPanel)
        {
            // The handler is wired to its page, button and panel before it is registered, and the
            // button also receives this manager.
            SimpleContextHelpActionHandler handler = new SimpleContextHelpActionHandler();
            handler.SetupHelpSystem(wizardPage, button, helpPanel);
            handler.SetHelpManager(this);
            button.SetHelpManager(this);
            // Dictionary.Add throws ArgumentException when the same wizardPage is registered a
            // second time.
            helpPanelMap.Add(wizardPage, handler);

            // Initial visibility follows IsHelpInvoked at creation time only; setting the
            // auto-property later changes no panel by itself. Collapsed keeps a hidden panel from
            // taking layout space.
            if (IsHelpInvoked)
            {
                helpPanel.Visibility = Visibility.Visible;
            }
            else
            {
                helpPanel.Visibility = Visibility.Collapsed;
            }

            return handler;
        }

        /// <summary>
        /// Accessor method to see if the help is currently invoked
        /// by clicking the help button
        /// </summary>
        public bool IsHelpInvoked { get; set; }
    }
}
