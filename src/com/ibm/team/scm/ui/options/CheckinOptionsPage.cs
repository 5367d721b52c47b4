/*
 * Visual Studio options page for check-in settings: automatic check-in, non-atomic commit and its
 * threshold, persisted through the DialogPage base and exposed through ICheckinOptions. Its Window
 * getter hosts a new WPF CheckinOptionsControl in an ElementHost and hands it the page. Activation
 * reloads the control, and apply first pushes the control's values back, cancelling if that fails.
 * After a successful apply, it also sends the auto check-in flag to the filesystem client through
 * an operation runner that reports progress in the status bar.
 */
using com.ibm.team.filesystem.client;
using System.ComponentModel;
using com.ibm.team.scm.ui.resources;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Forms.Integration;
using Microsoft.VisualStudio.Shell;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.foundation.ui.operationrunner;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.options
{
    [Guid("B402B409-7104-4191-A0D6-A756A43F3643")]
    class CheckinOptionsPage : DialogPage, ICheckinOptions
    {
        private ElementHost host;
        private bool autoCheckin;
        private bool nonAtomicCommit;
        /// <summary>
        /// Defaults to 200 until it is set otherwise.
        /// </summary>
        private int nonAtomicCommitThreashold = 200;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoCheckin
        {
            get { return autoCheckin; }
            set { autoCheckin = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool NonAtomicCommit
        {
            get { return nonAtomicCommit; }
            set { nonAtomicCommit = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int NonAtomicCommitThreshold
        {
            get { return nonAtomicCommitThreashold; }
            set { nonAtomicCommitThreashold = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A new host and control are made on each request. The field keeps only the
                // latest, which OnActivate and OnApply use.
                host = new ElementHost();
                CheckinOptionsControl checkinOptionsControl = new CheckinOptionsControl();
                checkinOptionsControl.CheckinOptionsPage = this;
                host.Child = checkinOptionsControl;
                return host;
            }
        }

        protected override void OnActivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnActivate"));
            base.OnActivate(e);
            // Before the window has been requested, host is null and the refresh is skipped.
            if (host != null)
            {
                CheckinOptionsControl checkinOptionsControl = host.Child as CheckinOptionsControl;
                if (checkinOptionsControl != null)
                {
                    checkinOptionsControl.InitializeOptions();
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnClosed"));
            base.OnClosed(e);
        }

        protected override void OnDeactivate(CancelEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnDeactivate"));
            base.OnDeactivate(e);
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, string.Format("In OnApply"));
            if (host != null)
            {
                CheckinOptionsControl checkinOptionsControl = host.Child as CheckinOptionsControl;
                if (checkinOptionsControl != null)
                {
                    bool result = checkinOptionsControl.UpdateSource();
                    // On failure, CancelNoNavigate and the early return skip both base.OnApply and
                    // the check-in policy update below.
                    if (!result)
                    {
                        e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                        return;
                    }
                }
            }
            base.OnApply(e);

            // Checkin
            try
            {
                // The policy update starts only after base.OnApply. An exception reaching the
                // catch below is logged as a warning and not rethrown, so it does not undo or fail
                // the apply.
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.SET_CHECKIN_OPTIONS);
                OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(progressViewer);
                operationRunner.Run((nullObj, monitor) =>
                    {
                        // The monitor gets 10 work units. One is reported before the call and 8
                        // are handed to the sub-monitor for SetCheckinPolicyOnAllCfas. The finally
                        // block calls Done whether that call returns or throws.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.SETTING_CHECKIN_OPTIONS, 10);
                        try
                        {
                            monitor.Worked(1);
                            // Only autoCheckin is sent. The lambda reads the field when it runs,
                            // after UpdateSource has already written the control's values back.
                            fsClient.SetCheckinPolicyOnAllCfas(autoCheckin, new SubProgressMonitor(monitor, 8));
                            return null;
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    }, null, null);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
            }
        }
    }
}
