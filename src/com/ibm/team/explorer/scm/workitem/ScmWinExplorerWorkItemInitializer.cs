using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.explorer.scm.data;




namespace com.ibm.team.explorer.scm.workitem
{
	/// <summary>
	/// Initializes the SCM WinExplorer extensions specific to work items.
	/// </summary>
	public class ScmWinExplorerWorkItemInitializer
	{
		private static ScmWinExplorerWorkItemInitializer defaultInstance = null;
		private static object lockObject = new object();

		/// <summary>
		/// Gets the default scm win explorer workitem initializer instance.
		/// </summary>
		public static ScmWinExplorerWorkItemInitializer DefaultInstance
		{
			get
			{
				lock (lockObject)
				{
					if (defaultInstance == null)
					{
						defaultInstance = new ScmWinExplorerWorkItemInitializer();
					}
					return defaultInstance;
				}
			}
		}
    
		/// <summary>
		/// Initializes a new instance of the ScmWinExplorer workItem class.
		/// </summary>
		private ScmWinExplorerWorkItemInitializer()
		{
			// Registers the work item contributions for every FileItem context menu; running this
			// constructor twice would register them twice.
			MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
			registry.AddContextMenuContribution(typeof(FileItem),
				new workitems.menucontributions.ScmWorkItemMenuConribution());
			// Runs once, together with the single registration above.
			workitems.handlers.ShareToJazzEventHandler.Initialize();
		}
	}
}
