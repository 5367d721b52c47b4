using System.Runtime.InteropServices;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using Microsoft.VisualStudio.Shell;
using System;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Visual Studio identifies the tool window by this Guid. A different value is treated as a
    /// different window.
    /// </summary>
    [Guid("a6e958c1-3cab-45de-8e5f-ba6d77e2c42e")]
    public class JazzSearchToolWindow : WpfToolWindowPane
    {
        private SearchView control;

        public JazzSearchToolWindow() : base(null)
        {
            // Set the window title reading it from the resources.
            Caption = UiUtils_VSResources.SearchToolWindowTitle;
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the actual index in the bitmap strip
            BitmapResourceID = 501;
            BitmapIndex = 2;
            IsToolWindowDisposed = false;

            control = new SearchView();
            // The window caption follows the label text the search view reports.
            control.LabelContentSet += control_LabelContentSet;
            Content = control;
        }

        public bool IsToolWindowDisposed
        {
            get;
            set;
        }

        public SearchView GetSearchView()
        {
            if (control != null)
            {
                return control;
            }
            return null;
        }

        private void control_LabelContentSet(object sender, SearchViewLabelContentArgs e)
        {
            Caption = e.Message;
        }

        public bool IsPinned
        {
            // False when there is no search view.
            get { return control != null && control.IsPinned; }
        }

        protected override void Dispose(bool disposing)
        {
            // The search view is disposed before the base pane. The flag lets holders of this pane
            // see that it is gone.
            SearchView searchView = GetSearchView();
            if (searchView != null)
            {
                searchView.Dispose();
            }
            IsToolWindowDisposed = true;
            base.Dispose(disposing);
        }
    }
}
