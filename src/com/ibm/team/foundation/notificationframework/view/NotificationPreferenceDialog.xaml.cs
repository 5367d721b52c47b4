/*
 * Modal dialog hosting the notification preference control: its perform action first saves the
 * control's cached changes and then runs the base action, while cancel only defers to the base.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.usercontrols;

namespace com.ibm.team.foundation.notificationframework.view
{
    /// <summary>
    /// Interaction logic for NotificationPreferenceDialog.xaml
    /// </summary>
    public partial class NotificationPreferenceDialog : RTCDialog
    {

        public NotificationPreferenceDialog()
        {
            this.InitializeComponent();
            // Registers this dialog as the handler for the button panel's actions.
            this.buttonPanel.SetActionHandler(this);
            WPFUtil.ParentToWin32Window(this);
        }

        public override void PerformAction()
        {
            // The child control's cached changes are written before the base action; CancelAction
            // does not save them.
            this.childControl.SaveCachedChanges();
            base.PerformAction();
        }

        public override void CancelAction()
        {
            base.CancelAction();
        }
    }
}
