/*
 * Names a WorkerThreadObservableCollection of ChangesetTreeItem, with only a parameterless
 * constructor.
 */
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changeset.data
{
	public class ChangesetTreeItems : WorkerThreadObservableCollection<ChangesetTreeItem>
	{
		public ChangesetTreeItems() : base() { }
	}
}
