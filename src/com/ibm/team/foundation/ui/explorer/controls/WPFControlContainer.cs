/*
 * Hosts a WPF user control inside a WinForms user control by placing an ElementHost in the
 * designer-created panel. The control passed to the constructor is only stored at first and is
 * attached when the WinForms Load event fires, because the ElementHost is created there;
 * ChangeChild later swaps the hosted control on that same host.
 */
using System;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Windows.Controls;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.client;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.ui.explorer.resources;

namespace com.ibm.team.foundation.ui.explorer.controls {
    //The purpose of this class is to act as a WinForms adapter for as a hosting window for 
    //a WPF user control.  See http://support.microsoft.com/kb/924533.  It could be as simple
    //as having the WPF user control just added to the control collection of a <panel>.
	public partial class  WPFControlContainer : System.Windows.Forms.UserControl
    {
        //fields
        private ElementHost elemHost;
        private System.Windows.Controls.UserControl wpfControl;

        //Properties
        public System.Windows.Controls.UserControl WpfControl { get { return wpfControl; } private set { wpfControl = value; } }

        // Constructors
        public WPFControlContainer(System.Windows.Controls.UserControl control)
        {
            // Only stored here; it is attached in the Load handler, since elemHost does not exist
            // until then.
            wpfControl = control;
            InitializeComponent();
        }

        #region WinForms Events
        private void WPFControlContainer_Load(object sender, EventArgs e)
        {
            elemHost = new ElementHost();
            elemHost.Dock = DockStyle.Fill;
            elemHost.AutoSize = true;
            try
            {
                panel1.Controls.Add(elemHost);
            }
            catch (Exception ex)
            {
                // If adding the host fails, the user gets a notification, the exception is traced,
                // and execution still continues to SetElementHostChild below.
                NotificationData notificationData = new NotificationData();
                notificationData.DetailedMessage = string.Empty;
                notificationData.HandleClick = false;
                notificationData.Message = UiUtils_WinExplorerResources.Error_Opening_Control_Panel_Message;
                notificationData.Title = UiUtils_WinExplorerResources.Error_Opening_Control_Panel_Title;

                ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
                RTCTrace.Exception(ex);
            }
            SetElementHostChild();
        }
        #endregion

        // Methods
        public void ChangeChild(System.Windows.Controls.UserControl control)
        {
            // A null control is ignored, so the current child stays hosted.
            if (control != null)
            {
                wpfControl = control;
                SetElementHostChild();
            }
        }

        private void SetElementHostChild()
        {
            if (wpfControl != null)
            {
                // Setting Child to null first detaches any current child, so even reassigning the
                // same control goes through a full detach and attach.
                elemHost.Child = null;
                elemHost.Child = wpfControl;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Dropping the reference lets the hosted WPF control be collected once this container
            // is gone; the control itself is not disposed here.
            wpfControl = null;
            base.Dispose(disposing);
        }
	}
}
