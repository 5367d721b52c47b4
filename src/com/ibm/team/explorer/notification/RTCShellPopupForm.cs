using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Forms.Integration;
using com.ibm.team.repository.common;
using com.ibm.team.explorer.notification.resources;

namespace com.ibm.team.explorer.notification {
    /// <summary>
    /// Topmost popup shown at a tray icon click, placed beside the click away from the taskbar and
    /// closed when it loses focus.
    /// </summary>
    public class RTCShellPopupForm : Form {
        enum TaskBarLocation { TOP, BOTTOM, LEFT, RIGHT };

        // Margin between mouse click location and the top corner of the dialog.
        private int MARGIN;

        /// <summary>
        /// A host for the WPF user control.
        /// </summary>
        private ElementHost host;

        private RTCShellPopupNotification wpfNotify;
        private ShellNotificationData notificationData;
        private Point mouseClickLocation;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /**
         * Public constructor.
         */
        public RTCShellPopupForm(Point mouseClickLocation, ShellNotificationData notificationData) {
            InitializeComponent();

            this.notificationData = notificationData;
            this.mouseClickLocation = mouseClickLocation;

            // Must follow the assignment of notificationData, which the WPF control reads while it
            // is built.
            CreatePopupNotification();

            // Load activates the form, so it holds focus and Deactivate fires when the user clicks
            // elsewhere.
            this.Deactivate += new EventHandler(RTCShellPopupForm_Deactivate);
            this.Load += new EventHandler(RTCShellPopupForm_Load);
        }

        /**
         * OnLoad event handler
         */
        private void RTCShellPopupForm_Load(object sender, System.EventArgs e) {
            // Position the dialog
            this.DesktopLocation = GetStartupLocation(mouseClickLocation);

            // Activate this window
            Activate();
        }

        /// <summary>
        /// Creates the WPF user control to be displayed in the popup.
        /// </summary>
        private void CreatePopupNotification() {
            Panel p = new Panel();
            this.Controls.Add(p);
            p.Dock = DockStyle.Fill;

            host = new ElementHost();
            host.Dock = DockStyle.Fill;
            p.Controls.Add(host);
            p.Visible = true;

            wpfNotify = new RTCShellPopupNotification(notificationData);
            host.Child = wpfNotify;

            RTCTrace.Msg(TraceLevel.Info, "The size of the status WPF control is: Width: " + wpfNotify.Width + "Height: " + wpfNotify.Height);
        }

        /// <summary>
        /// Get the form's startup location on the screen.
        /// </summary>
        /// <param name="mouseClickLocation">Location of the mouse click</param>
        /// <returns>Startup Point of this dialog</returns>
        private Point GetStartupLocation(Point mouseClickLocation) {
            // Default starup location is from taskbar
            TaskBarLocation tbLocation = FindTaskBarLocation();

            int y = 0;
            int x = 0;

            // Get the desktop size minus the taskbar
            Rectangle p = Screen.PrimaryScreen.WorkingArea;
            // TOP is the first enum member, so tbLocation == 0 is the top-taskbar case; both
            // horizontal taskbars keep the click X.
            if (tbLocation == TaskBarLocation.BOTTOM || tbLocation == 0) {
                x = mouseClickLocation.X;
                // Flip to the left of the click when the popup would pass the working width; e.g.
                // width 1920, click X 1800, Width 340 gives x = 1460.
                if (x + Width > p.Width) {
                    x = mouseClickLocation.X - Width;
                }

                // A bottom taskbar opens the popup above the click; e.g. click Y 1060, Height 330,
                // MARGIN 0 gives y = 730.
                if (tbLocation == TaskBarLocation.BOTTOM) {
                    y = mouseClickLocation.Y - Height - MARGIN;
                }
                else {
                    y = mouseClickLocation.Y + MARGIN;
                }
            } else if (tbLocation == TaskBarLocation.RIGHT || tbLocation == TaskBarLocation.LEFT) {
                y = mouseClickLocation.Y;
                // Side taskbars keep the click Y and flip the popup upward when it would pass the
                // working height.
                if (y + Height > p.Height) {
                    y = mouseClickLocation.Y - Height;
                }
                if (tbLocation == TaskBarLocation.RIGHT) {
                    x = mouseClickLocation.X - Width - MARGIN;
                }
                else {
                    x = mouseClickLocation.X + MARGIN;
                }
            }

            RTCTrace.Msg(TraceLevel.Info, "Start up location for status form is X: " + x + "Y: " + y );

            return new Point(x, y);
        }

        private void RTCShellPopupForm_Deactivate(object sender, EventArgs e) {
            RTCTrace.Msg(TraceLevel.Verbose, "Enter RTCShellPopupForm_Deactivate");

            this.Close();

            RTCTrace.Msg(TraceLevel.Verbose, "Exit RTCShellPopupForm_Deactivate");
        }

        /**
       * Helper method to find out where the taskbar is located on the current display.
       */
        private TaskBarLocation FindTaskBarLocation() {
            RTCTrace.Msg(TraceLevel.Verbose, "Enter FindTaskBarPosition");

            // Default to bottom of the desktop
            TaskBarLocation tbPosition = TaskBarLocation.BOTTOM;
            bool topOrBottom;
            Rectangle workingRectangle = Screen.PrimaryScreen.WorkingArea;

            // Only the primary screen is examined. A full-width working area means the taskbar
            // takes height, so it is at the top or bottom.
            topOrBottom = (workingRectangle.Width == Screen.PrimaryScreen.Bounds.Width);
            if (topOrBottom) {
                // BOTTOM stays unless space is reserved above, including when the working area
                // equals the screen bounds.
                if (Screen.PrimaryScreen.WorkingArea.Top > 0) {
                    tbPosition = TaskBarLocation.TOP;
                }
            } else if (Screen.PrimaryScreen.WorkingArea.Left > 0) {
                tbPosition = TaskBarLocation.LEFT;
            } else {
                tbPosition = TaskBarLocation.RIGHT;
            }

            RTCTrace.Msg(TraceLevel.Info, "Taskbar position is " + tbPosition);
            RTCTrace.Msg(TraceLevel.Verbose, "End FindTaskBarPosition");

            return tbPosition;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicates whether to disposing of the icon</param>
        protected override void Dispose(bool disposing) {
            RTCTrace.Msg(TraceLevel.Verbose, "Inside disposing of RTCShellPopupForm");
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
            RTCTrace.Msg(TraceLevel.Verbose, "Finished disposing of RTCShellPopupForm");
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTCShellPopupForm));
            this.SuspendLayout();

            // 
            // RTCShellPopupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 311);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RTCShellPopupForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = RTCShellNotificationResources.RTC;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
