using System.Windows;
namespace com.ibm.team.foundation.ui.help {

    /// <summary>
    /// An <see cref="IContextHelpAction"/> that does nothing
    /// </summary>
    internal class  NoOpHelpActionHandler: IContextHelpAction {



        #region IContextHelpAction Members
        /// <summary>
        /// do nothing
        /// </summary>
        public void Help() {
            // Left empty so callers can hold a help handler without null checks.
            return;
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public void OnHelpClosing() {
            return;
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public void SetupHelpSystem(FrameworkElement parentControl, HelpButton button, ContextHelpPanel helpPanel) {
            // Ignores the control, button and panel it is given, so nothing is wired up for help.
            return;
        }

        /// <summary>
        /// do nothing
        /// </summary>
        public void SetHelpManager(IContextHelpManager manager) {
            return;
        }

        #endregion

    }

}
