/*
 * A help button that, when clicked, sets the assigned help manager's IsHelpInvoked flag and then
 * runs the assigned help action.
 */
using System.Windows;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Interaction logic for HelpButton.xaml
    /// </summary>
    public partial class HelpButton : System.Windows.Controls.UserControl
    {
        private IContextHelpAction helpActionHandler;
        private IHelpPanel relatedHelpPanel;
        private IContextHelpManager helpManager;   

        public HelpButton()
        {
            this.InitializeComponent();
            // This default handler means a click before SetHelpActionHandler still has a non-null
            // handler to call.
            this.helpActionHandler = new NoOpHelpActionHandler();
        }

        public void SetHelpManager(IContextHelpManager manager)
        {
            helpManager = manager;
        }    

        public void SetHelpActionHandler(IContextHelpAction handler)
        {
            this.helpActionHandler = handler;
        }

        public void SetRelatedHelpPanel(IHelpPanel panel)
        {
        }

        /// <summary>
        /// SetHelpManager must be called before the first click, because helpManager is used here
        /// without a null check. The flag is set before Help() runs.
        /// </summary>
        private void OnClickHelpButton(object sender, RoutedEventArgs e)
        {
            helpManager.IsHelpInvoked = true;
            this.helpActionHandler.Help();  
        }
    }
}
