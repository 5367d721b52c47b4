/*
 * Visual Studio tool window pane that hosts a ChangeSetExplorerView as its WPF content. The title
 * starts as a resource string and is replaced whenever the view raises CaptionSet. Once the shell
 * reports the window as created, the owning package is published through the static Provider.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.ui.wpf;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.foundation.ui;

using System.Windows;


using com.ibm.team.RTC.NET.diagnostic;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// The GUID identifies this tool window type to the Visual Studio shell.
    /// </summary>
    [Guid("4d37d966-79f6-4c66-a9b8-5e7e6e959ce6")]
    public class ChangeSetExplorerToolWindow : WpfToolWindowPane
    {
        private ChangeSetExplorerView changeSetExplorerControl;

        /// <summary>
        /// Static and shared by every instance; null until OnToolWindowCreated runs, and
        /// overwritten by each window created afterwards.
        /// </summary>
        public static IServiceProvider Provider { get; private set; }
        public ChangeSetExplorerToolWindow() : base(null)
        {
            this.Caption = ChangeSetExplorerResources.ToolWindowTitle;
            // The window icon is taken from the package's bitmap resource by ID and by index
            // within that strip.
            this.BitmapResourceID = 503;
            this.BitmapIndex = 1;

            // Initialize the View
            this.changeSetExplorerControl = new ChangeSetExplorerView(); 
            // Subscribed before the view becomes Content, so any caption the view sets afterwards
            // reaches the window title.
            this.changeSetExplorerControl.CaptionSet += changeSetExplorerControl_CaptionSet;
            this.Content = changeSetExplorerControl;
        }
        
        public ChangeSetExplorerView UserControl
        {
            get
            {
                return changeSetExplorerControl;
            }
        }

        void changeSetExplorerControl_CaptionSet(object sender, CaptionArgs e)
        {
            this.Caption = e.Input;
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            Provider = this.Package as IServiceProvider; // needed if the global service provider is not initialized at all that early
        }
    }
}
