/*
 * Stores four display switches for version identifiers as a Visual Studio options page and shows
 * them through a WPF control hosted in Windows Forms. Reading Window builds the host and control
 * and hands the control this page as its IVersionIdentifierOptions, so the control reads and
 * writes the four properties directly. OnActivate refreshes the control from the properties each
 * time the page opens. OnApply asks the control to push its values back before the base class
 * saves them, and a refused push keeps the dialog on this page.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace com.ibm.team.scm.ui.options
{
    /// <summary>
    /// Options page for where version identifiers are shown: in the history view and in the
    /// repository browser.
    /// </summary>
    [Guid("D5CBDA1B-EE2F-4CDF-AB75-722344569859")]
    public class VersionIdentifierOptionsPage : DialogPage, IVersionIdentifierOptions
    {
        /// <summary>
        /// Holds the host built by the most recent read of Window; it stays null until then, and
        /// OnActivate and OnApply then skip the control.
        /// </summary>
        private ElementHost host;

        /// <summary>
        /// Version identifiers show in the history view and the repository browser unless the
        /// stored settings say otherwise; intermediate history entries and the full identifier
        /// are off by default.
        /// </summary>
        private bool showVersionInHistory = true;
        private bool showVersionInIntermediateHistory = false;
        private bool showVersionInRepositoryBrowser = true;
        private bool showFullVersionId = false;

        /// <summary>
        /// Visible serialization lets DialogPage load and save this value with the page's stored
        /// settings; the other three switches are marked the same way.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInHistory
        {
            get { return showVersionInHistory; }
            set { showVersionInHistory = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInIntermediateHistory
        {
            get { return showVersionInIntermediateHistory; }
            set { showVersionInIntermediateHistory = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowVersionInRepositoryBrowser
        {
            get { return showVersionInRepositoryBrowser; }
            set { showVersionInRepositoryBrowser = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowFullVersionId
        {
            get { return showFullVersionId; }
            set { showFullVersionId = value; }
        }

        /// <summary>
        /// Hidden and not browsable, so the hosting window is never taken for a setting to store.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // Each read builds a new host and control and replaces the field, so later calls
                // work on the latest one.
                host = new ElementHost();
                VersionIdOptionsControl control = new VersionIdOptionsControl();
                control.VersionIdentifierOptions = this;
                host.Child = control;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "In OnActivate of VersionIdentifierOptionsPage");
            base.OnActivate(e);
            if (host != null)
            {
                VersionIdOptionsControl control = host.Child as VersionIdOptionsControl;
                if (control != null)
                {
                    // Reloads the check boxes from the page's values each time the page is shown.
                    control.InitializeOptions();
                }
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "In OnApply of VersionIdentifierOptionsPage");
            if (host != null)
            {
                VersionIdOptionsControl control = host.Child as VersionIdOptionsControl;
                // When the control rejects its values, CancelNoNavigate keeps the dialog open on
                // this page and the return skips base.OnApply, so nothing is saved.
                if (control != null && !control.UpdateSource())
                {
                    e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                    return;
                }
            }
            base.OnApply(e);
        }
    }
}
