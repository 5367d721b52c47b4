using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards.changeflowtarget;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Opens the source-control wizards that the handlers of the explorer and of the sandbox views
	/// start.
	/// </summary>
	public static class SCMUILibraryLauncher
	{
		/// <summary>
		/// Opens the change flow target wizard for the workspace and repositories of the input.
		/// </summary>
		public static void LaunchChangeFlowTarget(FlowTargetInputObject input)
		{
			new ChangeFlowWizardData(input).Show();
		}
	}
}
