/*
 * Help provider whose NavigateToHelp returns without doing anything.
 */
namespace com.ibm.team.filesystem.ui
{
	public class DefaultPendingChangesHelpProvider : IPendingChangesHelpProvider
	{
		public void NavigateToHelp()
		{
		}
	}
}
