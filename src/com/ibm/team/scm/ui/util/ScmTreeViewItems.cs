/*
 * Gives the observable collection of ScmTreeItem nodes a name of its own; it adds no members.
 */
using System.Collections.ObjectModel;

namespace com.ibm.team.scm.ui.util
{
	public class ScmTreeViewItems : ObservableCollection<ScmTreeItem>
	{
	}
}
