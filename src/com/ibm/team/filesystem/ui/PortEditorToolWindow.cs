/*
 * Hosts a WPF tabbed port editor in a tool window pane by way of a Windows Forms ElementHost. The
 * host is made the first time Window is read. The pane's caption then follows the caption events
 * that the editor raises. IsToolWindowDisposed records disposal so callers can check for it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using com.ibm.team.filesystem.ui.portui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using System.Windows;
using System.Windows.Forms;

namespace com.ibm.team.filesystem.ui
{
    [Guid("ECC3B928-C18D-4579-A14C-CE4459D76559")]
    public class PortEditorToolWindow : WpfToolWindowPane
    {
        private ElementHost host;
        private TabbedPortEditor portEditorControl;

        public bool IsToolWindowDisposed { get; set; }

        public PortEditorToolWindow()
            : base(null)
        {
            Caption = FilesystemUIResources.PortEditorToolWindowDefaultTitle;
        }

        public override IWin32Window Window
        {
            get { return GetElementHost(); }
        }

        private ElementHost GetElementHost()
        {
            // The host and editor are created once and later calls reuse them, so the caption
            // handler is subscribed only one time.
            if (host == null)
            {
                host = new ElementHost();
                portEditorControl = new TabbedPortEditor();
                host.Child = portEditorControl;
                host.Dock = DockStyle.Fill;
                portEditorControl.UpdateCaption += UpdateCaption;
            }
            return host;
        }

        private void UpdateCaption(object sender, PortCaptionEventArgs args)
        {
            Caption = args.Caption;
        }

        public TabbedPortEditor GetPortEditorControl()
        {
            // Returns null until Window has been read, because the host and editor do not exist
            // before that.
            if (host != null)
            {
                return host.Child as TabbedPortEditor;
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag is set before base disposal runs, and nothing here clears it.
            IsToolWindowDisposed = true;
            base.Dispose(disposing);
        }
    }
}
