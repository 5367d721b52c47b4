using System.Threading;
using System.Windows;

namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// The external interface in the standlone UI thread exposed to all the consumers.
    /// A dependency, parent object can be set on the provider for all the UI stuff to 
    /// fall within a known parent boundary.
    /// </summary>
    public interface IStandaloneUIThread
    {
        Thread CurrentThread { get; }

        DependencyObject Parent { get; }

        void RunAsyncOperation(UIOperation opr);

        void RunSyncOperation(UIOperation opr);
    }

    /// <summary>
    /// An operation gets the thread's hidden parent window to use as the owner of its UI.
    /// </summary>
    public delegate void UIOperation(DependencyObject w);
}
