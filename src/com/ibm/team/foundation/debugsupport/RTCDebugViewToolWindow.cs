namespace com.ibm.team.foundation.debugsupport
{
    using System;
    using System.Runtime.InteropServices;
    using com.ibm.team.foundation.ui.wpf;
    using System.Windows.Forms.Integration;
    using System.Windows.Forms;
    using com.ibm.team.foundation.ui;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows;
    using com.ibm.team.foundation.debugsupport.resources;

    /// <summary>
    /// Add an instance of this class to a connection click to see messages produced by this add-in.
    /// </summary>
    [Guid("F76EB6DA-D5BE-4aa2-A8A9-A50E962D2127")]
    public class RTCDebugViewToolWindow : WpfToolWindowPane
    {
        public RTCDebugViewToolWindow()
            : base(null)
        {
            this.Caption = RTCDebugSupportResources.Title;
            // These select the window icon from a bitmap strip resource in the package. The index
            // is zero-based.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 3;



        }

        public override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                // Because the actual control is a WPF control, but we
                // can't change the type of the Window property, we have
                // to create an interop host that contains the WPF control.
                return this.GetElementHost();
            }
        }

        /// <summary>
        /// Creates the host and view once, on first use. Later calls return the same host, so the
        /// view is built only once per window.
        /// </summary>
        public ElementHost GetElementHost()
        {
            if (this.host == null)
            {
                this.host = new ElementHost();
                RTCDebugView control = new RTCDebugView();
                this.host.Child = control;

                this.host.Dock = DockStyle.Fill;
            }
            return this.host;
        }

        /// <summary>
        /// Returns null until Window or GetElementHost has been called.
        /// </summary>
        public RTCDebugView GetSearchView()
        {
            if (this.host != null)
            {
                return (RTCDebugView)this.host.Child;
            }
            return null;
        }



        private ElementHost host;




        private void control_LabelContentSet(object sender)
        {
            this.Caption = "RTC Log View";
        }
    }
}
