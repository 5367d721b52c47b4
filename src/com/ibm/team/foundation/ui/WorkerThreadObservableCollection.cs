using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// An ObservableCollection that worker threads may change while it is bound to the UI: each
    /// change notification is delivered on the thread of the listener that receives it (a
    /// collection view belongs to the UI thread), so bindings never see a change from a foreign
    /// thread.
    /// </summary>
    public class WorkerThreadObservableCollection<T> : ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handlers = CollectionChanged;
            if (handlers == null)
            {
                return;
            }
            using (BlockReentrancy())
            {
                foreach (NotifyCollectionChangedEventHandler handler in handlers.GetInvocationList())
                {
                    DispatcherObject dispatcherObject = handler.Target as DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        // The worker waits until the listener has seen the change, so the
                        // collection does not move on under it.
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else
                    {
                        handler(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the items one by one, last first, so each listener is told of every removal
        /// rather than of a reset.
        /// </summary>
        public void RemoveAllItems()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                RemoveAt(i);
            }
        }
    }
}
