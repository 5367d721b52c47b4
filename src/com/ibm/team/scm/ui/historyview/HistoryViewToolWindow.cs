using System;
using System.Runtime.InteropServices;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.resources;
using System.Windows.Forms.Integration;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.historyview
{
    /// <summary>
    /// History View Tool Window class.
    /// </summary>
    [Guid("466590ad-99db-4d84-9149-5f50d5d0c1a4")]
    public class HistoryViewToolWindow : WpfToolWindowPane
    {
        /// <summary>
        /// Designer control that is to be hosted.
        /// </summary>
        private ElementHost host;
        private HistoryView control;
        /// <summary>
        /// History View tool window; initializes the user control in the designer control.
        /// </summary>
        public HistoryViewToolWindow() : base(null)
        {
           // The caption starts as the resource title and is later replaced with the label text
           // raised by the hosted control.
           Caption = ScmUIHistoryView_VSResources.ToolWindowTitle;
           // 502 and 1 pick the window icon from a bitmap strip in the package resources.
           BitmapResourceID = 502;
           BitmapIndex = 1;
           this.control = new HistoryView ();
           control.LabelContentSet += new EventHandler<LabelContentArgs>(control_LabelContentSet);
           // The WPF control is the window content directly; the host field is never assigned
           // here.
           base.Content = this.control;
        }
        void control_LabelContentSet(object sender, LabelContentArgs e)
        {
            this.Caption = e.Message;
        }

        /// <summary>
        /// History view control hosted in the tool window.
        /// </summary>
        /// <returns></returns>
        public HistoryView GetHistoryView()
        {
            if (this.control != null)
            {
                return this.control;
            }
            return null;
        }

        /// <summary>
        /// Check whether the tool window is pinned
        /// </summary>
        public bool IsPinned
        {
            // A pinned window is false whenever no control exists.
            get { return control != null && control.IsPinned; }
        }

        /// <summary>
        /// Check whether this tool window has the same input as the new one that is being shown
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool HasSameInput(IHistoryInput input)
        {
            // The input comparison is left to the hosted view; without a control it is always
            // false.
            return control != null && control.HasSameInput(input);
        }

        /// <summary>
        /// Returns true if this tool window has been disposed or not, otherwise false.
        /// </summary>
        public bool IsToolWindowDisposed { get; private set; }
        
        /// <summary>
        /// Called when the tool window is about to be disposed
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) 
        {
            // The base class disposes the pane first; the flag is set afterwards, so callers
            // holding this window can skip it once it has been disposed.
            base.Dispose(disposing);

            this.IsToolWindowDisposed = true;
        }
    }
}
