/*
 * Observable collection of ChangesetTreeItem based on WorkerThreadObservableCollection, adding
 * only a parameterless constructor.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common.util;

namespace com.ibm.team.filesystem.ui.data
{
    public class ChangesetTreeItems : WorkerThreadObservableCollection<ChangesetTreeItem>
    {
        public ChangesetTreeItems() : base() { }
    }
}
