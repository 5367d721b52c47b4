using System;
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using System.ComponentModel;
using System.Windows.Forms;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.historyview.usercontrols;
using com.ibm.team.scm.ui.historyview.resources;


namespace com.ibm.team.scm.ui.historyview.options
{
    /// <summary>
    /// This will be the hitory options page. This handles the common options between Eclipse and VS History Views.
    /// </summary>
    [Guid("B9C9A1C5-890F-4A00-A151-7A177D9563A6")]
    public class HistoryOptionsPage : DialogPage, IHistoryOptions 
    {
        // Hosting control in the Win forms host.
        private ElementHost host;
        /// <summary>
        /// Default of 100 entries, used until a stored value is loaded; the setter applies no range
        /// check.
        /// </summary>
        private int entriesToShow = 100;
        /// <summary>
        /// Number of Entries to show in the history view.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int EntriesToShow
        {
            get { return entriesToShow; }
            set { entriesToShow = value; }
        }

        /// <summary>
        /// If the option to show undone changes in the history view.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowUndoneChanges
        {
            get;
            set;
        }
        /// <summary>
        /// Hosting the user control here.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                // A new host and control are built each time Window is read, and host always
                // refers to the newest one, which OnActivate and OnApply use.
                host = new ElementHost();
                HistoryOptionsControl gg = new HistoryOptionsControl();
                // Connect this dialog with the OptionsControl for settings persistence and load. 
                gg.HistoryOptionsPage = this; 
                host.Child = gg;
                return host;
            }
        }

        /// <summary>
        /// Called when the options dialog page is activated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnActivate"));
            base.OnActivate(e);
            if (host != null)
            {
                HistoryOptionsControl gg = host.Child as HistoryOptionsControl;
                if (gg != null)
                {
                    // Reloads the control from the page properties on every activation, so edits
                    // left unapplied are dropped.
                    gg.InitializeOptions();
                }
            }
        }

        /// <summary>
        /// Called when the options dialog page is closed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnClosed"));
            base.OnClosed(e);
        }

        /// <summary>
        /// Called when the options dialog page is deactivated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnDeactivate"));
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Called when the options dialog page is applied (via the OK/Apply button)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format("In OnApply"));
            if (host != null)
            {
                HistoryOptionsControl gg = host.Child as HistoryOptionsControl;
                if (gg != null)
                {
                    // The control copies its values into the page only if they are valid; when
                    // they are not, the dialog stays open on this page and nothing is saved.
                    bool isValid = gg.UpdateSource();
                    if (!isValid)
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            // Reached only after a successful update or when there is no control, so the base
            // class saves the values already copied into the page.
            base.OnApply(e);
        }
    }
}
