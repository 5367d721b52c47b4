/*
 * Hosts a ChangeSummaryView control in a WPF tool window pane and sets the pane's caption and
 * icon. The control's save-change-log menu is turned off at construction. Caption changes raised
 * by the control are copied into the pane's Caption. Once the window is created, the owning
 * Package is published through the static Provider.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.view;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.filesystem.changesummary.ui
{
    [Guid("B2579A5B-B3A9-43C1-9C0C-D3A588094C06")]
    public class ChangeSummaryViewToolWindow : WpfToolWindowPane
    {
        private ChangeSummaryView m_changeSummaryViewControl;

        /// <summary>
        /// Shared by every instance and overwritten by each OnToolWindowCreated call. It stays null
        /// before that call, and also when Package is not an IServiceProvider.
        /// </summary>
        public static IServiceProvider Provider
        {
            get;
            private set;
        }

        public ChangeSummaryViewToolWindow()
            : base(null)
        {
            this.Caption = ChangeSummaryViewResources.Caption;
            this.BitmapResourceID = 505;
            this.BitmapIndex = 1;

            m_changeSummaryViewControl = new ChangeSummaryView();
            m_changeSummaryViewControl.DisableSaveChangeLogMenu();
            // This is subscribed after the control's constructor returns, so a caption the control
            // raises while being constructed never reaches this pane.
            m_changeSummaryViewControl.CaptionSet += new EventHandler<CaptionArgs>(changeSummaryViewControl_CaptionSet);
            this.Content = m_changeSummaryViewControl;
        }

        public ChangeSummaryView UserControl
        {
            get
            {
                return m_changeSummaryViewControl;
            }
        }

        private void changeSummaryViewControl_CaptionSet(object sender, CaptionArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, String.Format("Setting Change Summary View's caption to {0}", e.Input));
            this.Caption = e.Input;
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            Provider = Package as IServiceProvider;
        }
    }
}
