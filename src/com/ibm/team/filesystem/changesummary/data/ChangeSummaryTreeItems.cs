/*
 * Names a collection of change summary tree nodes and adds nothing to its base.
 */
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ChangeSummaryTreeItems : WorkerThreadObservableCollection<ChangeSummaryTreeItem>
	{
	}
}
