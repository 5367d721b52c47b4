/*
 * Visual Studio options page for the auto-lock settings, whose public properties are persisted by
 * the DialogPage base and read through IAutoLockOptions. Its Window getter wraps a new WPF
 * AutoLockOptionsControl, bound to the page itself, in an ElementHost. It keeps that host so later
 * lifecycle events can reach the control. On activation the control reloads its options. On apply
 * the control first writes its values back to the page, and a failed write cancels the apply and
 * keeps the dialog on this page.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols;
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace com.ibm.team.scm.ui.options
{
    [Guid("BF416871-310F-49E8-967A-86BEBC9398B9")]
    public class AutoLockOptionsPage : DialogPage, IAutoLockOptions
    {
        private ElementHost host;
        /// <summary>
        /// Starts as true, so the prompt before locking is on unless it is set otherwise.
        /// </summary>
        private bool promptNotifyBeforeLock = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PromptNotifyBeforeLock
        {
            get { return promptNotifyBeforeLock; }
            set { promptNotifyBeforeLock = value; }
        }

        public bool EnableAutoLock { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DeliverLockedAction { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SuspendLockedAction { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string DiscardLockedAction { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string UndoLockedAction { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ResumeLockedAction { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // Each read builds a fresh host and control and overwrites the field. OnActivate
                // and OnApply therefore work with the control from the most recent read.
                host = new ElementHost();
                AutoLockOptionsControl autoLockOptionsControl = new AutoLockOptionsControl();
                // With the page as its data context, the control's bindings read and write these
                // properties directly.
                autoLockOptionsControl.DataContext = this;
                host.Child = autoLockOptionsControl;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate of AutoLockOptionsPage"));
            base.OnActivate(e);
            // Before the window has been requested, host is null and the refresh is skipped.
            if (host != null)
            {
                AutoLockOptionsControl autoLockOptionsControl = host.Child as AutoLockOptionsControl;
                if (autoLockOptionsControl != null)
                {
                    autoLockOptionsControl.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnClosed of AutoLockOptionsPage"));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnDeactivate of AutoLockOptionsPage"));
            base.OnDeactivate(e);
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply of AutoLockOptionsPage"));
            if (host != null)
            {
                AutoLockOptionsControl autoLockOptionsControl = host.Child as AutoLockOptionsControl;
                if (autoLockOptionsControl != null)
                {
                    // A false result sets CancelNoNavigate and returns before base.OnApply. The
                    // base apply step is not run, and the dialog stays on this page.
                    bool result = autoLockOptionsControl.UpdateSource();
                    if (!result)
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            base.OnApply(e);
        }

        public void Save()
        {
            // Persists the current property values through the DialogPage storage, so callers can
            // save outside the dialog's own apply.
            SaveSettingsToStorage();
        }
    }
}
