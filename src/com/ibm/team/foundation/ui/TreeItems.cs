/*
 * Declares TreeItems, an observable collection of TreeItem with no added members.
 */
namespace com.ibm.team.foundation.ui
{
	public class TreeItems : WorkerThreadObservableCollection<TreeItem>
	{
	}
}
