/*
 * Modal window shown after pending changes are enabled successfully. It displays a fixed support
 * address in a text box, opens the support link through the shared Handler when clicked, and
 * closes on its button.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using AboutHelpApplication.resources;

namespace AboutHelpApplication
{
    /// <summary>
    /// Interaction logic for LinkMessageDialog.xaml
    /// </summary>
    public partial class LinkMessageDialog : Window
    {
        Handler Instance;
        public LinkMessageDialog()
        {
            InitializeComponent();
            Instance = Handler.DefaultInstance;                        
            MSSupportLinkTBox.Text = "http://support.microsoft.com/kb/927388";    
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void SupportLink_Click(object sender, RoutedEventArgs e)
        {
            Instance.OpenMSSupportLink();
        }

    }
}
