/*
 * Dialog that lets the user pick incoming, outgoing or both directions for a flow. The constructor
 * sets the starting choice, the radio handlers overwrite the incoming and outgoing flags, and
 * callers read the result through getIncoming and getOutgoing.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for SelectFlowDirectionDialog.xaml
    /// </summary>
    public partial class SelectFlowDirectionDialog : RTCDialog
    {
        private bool incoming = false;
        private bool outgoing = false;

        public SelectFlowDirectionDialog(DependencyObject parent, string title, string description, bool incoming, bool outgoing)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            Title = title;

            ChooseDirectionDescription.Text = description;

            ButtonPanel.SetActionHandler(this);

            // Both true or both false start as Both, so the dialog never opens with no direction
            // chosen; otherwise the single requested direction is checked.
            if (incoming && outgoing || (!incoming && !outgoing))
            {
                this.incoming = true;
                this.outgoing = true;
                RadioButton_Both.IsChecked = true;
            }
            else
            {
                this.incoming = incoming;
                this.outgoing = outgoing;
                RadioButton_Incoming.IsChecked = incoming;
                RadioButton_Outgoing.IsChecked = outgoing;
            }
        }

        public bool getIncoming()
        {
            return incoming;
        }

        public bool getOutgoing()
        {
            return outgoing;
        }

        /// <summary>
        /// Each handler sets both flags, so the pair always matches the radio button clicked last.
        /// </summary>
        private void OnIncomingClicked(object sender, RoutedEventArgs e)
        {
            incoming = true;
            outgoing = false;
        }

        private void OnOutgoingClicked(object sender, RoutedEventArgs e)
        {
            outgoing = true;
            incoming = false;
        }

        private void OnBothClicked(object sender, RoutedEventArgs e)
        {
            incoming = true;
            outgoing = true;
        }
    }
}
