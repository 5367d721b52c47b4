using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// What a host (Visual Studio, Windows Explorer, the MSSCCI tray application) supplies to the
    /// client UI: progress viewers, the owner of dialogs and the way windows are shown. The
    /// instance in use is <c>ClientUIEnvironment.CurrentClientUIProvider</c>.
    /// </summary>
    public interface IClientUIProvider
    {
        /// <summary>
        /// A progress viewer for work started from a thread that has only a dispatcher.
        /// </summary>
        IProgressViewer GetStatusViewer(Dispatcher parent, string title);

        /// <summary>
        /// A progress viewer for work started from the given UI element.
        /// </summary>
        IProgressViewer GetStatusViewer(DependencyObject parent, string title);

        /// <summary>
        /// A progress viewer that does not block the UI; it may report into the given status text
        /// block.
        /// </summary>
        IProgressViewer GetNonModalStatusViewer(DependencyObject parent, string title, TextBlock statusMessageBar);

        /// <summary>
        /// The Win32 window that owns dialogs, or IntPtr.Zero for none.
        /// </summary>
        IntPtr GetDialogOwnerHwnd();

        /// <summary>
        /// Replaces parentHandle with the Win32 handle of the host window that contains parent,
        /// when there is one.
        /// </summary>
        void GetParentHandle(DependencyObject parent, ref IntPtr parentHandle);

        /// <summary>
        /// Makes target an owned window of the window that contains parent (or of the host).
        /// </summary>
        void ParentToWin32Window(DependencyObject parent, Window target);

        /// <summary>
        /// Shows window modally and returns its dialog result.
        /// </summary>
        bool? ShowModalDialog(Window window);

        /// <summary>
        /// Shows window modally, letting dialogs it opens come above it.
        /// </summary>
        bool? ShowModalDialogOverridableByChildren(Window window);

        /// <summary>
        /// Shows window without blocking.
        /// </summary>
        void ShowWindow(Window window);

        /// <summary>
        /// True when UI may run on more than one thread.
        /// </summary>
        bool SupportsMultiThreadedUI();

        /// <summary>
        /// True when the graphical baseline opens inside the host rather than in a browser.
        /// </summary>
        bool OpenGraphicalBaselineInternally { get; }
    }
}
