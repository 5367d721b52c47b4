using System;
using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui.filebrowser
{
    /// <summary>
    /// Repository file browser tool window: hosts a RepositoryBrowserView that lists the files of
    /// a repository workspace, stream, snapshot, baseline or component.
    /// </summary>
    [Guid("35FCF45F-F73F-43A9-A24A-CF54344ADBE4")]
    public class RepositoryFileBrowserToolWindow : WpfToolWindowPane
    {
        private readonly RepositoryBrowserView control;

        public RepositoryFileBrowserToolWindow() : base(null)
        {
            // The caption starts as the resource title and is later replaced with the label text
            // raised by the hosted view.
            this.Caption = SCMUILibraryResources.RepositoryFileBrowser_ToolWindowTitle;
            // 504 and 1 pick the window icon from the bitmap strip in the package resources.
            this.BitmapResourceID = 504;
            this.BitmapIndex = 1;

            this.control = new RepositoryBrowserView();
            this.control.ParentToolWindowPane = this;
            this.control.LabelContentSet += new EventHandler<LabelContentArgs>(control_LabelContentSet);
            this.control.DocumentOpened += new EventHandler<DocumentArgs>(control_DocumentOpened);
            this.Content = this.control;
        }

        private void control_LabelContentSet(object sender, LabelContentArgs e)
        {
            this.Caption = e.Message;
        }

        /// <summary>
        /// A file the browser has fetched to disk opens as a document of the shell.
        /// </summary>
        private void control_DocumentOpened(object sender, DocumentArgs e)
        {
            VsShellUtilities.OpenDocument(this, e.FileName);
        }

        /// <summary>
        /// File browser view hosted in the tool window.
        /// </summary>
        public RepositoryBrowserView GetFileBrowserView()
        {
            return this.control;
        }

        /// <summary>
        /// A pinned window keeps its content: it is not reused for another input.
        /// </summary>
        public bool IsPinned
        {
            get { return this.control.IsPinned; }
        }

        /// <summary>
        /// Whether this window already shows the given input.
        /// </summary>
        public bool HasSameInput(ParmsRepositoryFileBrowser input)
        {
            return this.control.HasSameInput(input);
        }
    }
}
