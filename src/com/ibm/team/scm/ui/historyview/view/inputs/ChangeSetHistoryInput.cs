/*
 * Declares an empty class holding only a parameterless constructor.
 */
namespace com.ibm.team.scm.ui.historyview.view.inputs {
class ChangeSetHistoryInput
{
	public ChangeSetHistoryInput()
	{
	}
}
}
