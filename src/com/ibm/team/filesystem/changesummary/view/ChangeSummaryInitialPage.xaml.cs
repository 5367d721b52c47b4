/*
 * Placeholder control that shows one message block, filled with the localized default text on
 * construction and replaceable later through SetMessage.
 */
using com.ibm.team.filesystem.changesummary.resources;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.changesummary.view
{

    public partial class ChangeSummaryInitialPage : UserControl
    {
        public ChangeSummaryInitialPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the message block from the XAML.
            SetMessage(ChangeSummaryViewResources.DefaultMessageText);
        }

        public void SetMessage(string msg)
        {
            changeSummaryMessageBlock.Text = msg;
        }
    }

}
