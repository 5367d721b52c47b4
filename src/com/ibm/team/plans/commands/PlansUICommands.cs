using System.Windows.Input;

using com.ibm.team.plans.resources;

namespace com.ibm.team.plans.commands 
{
	public class PlansUICommands
	{
		#region Custom Command Definitions
		/// <summary>
		/// Command to create a plan
		/// </summary>
		public static RoutedUICommand CreatePlan { get; private set; }
		
		/// <summary>
		/// Command to copy url of a link onto clipboard
		/// </summary>
		public static RoutedUICommand CopyPlanURL { get; private set; }

		/// <summary>
		/// Command to open plan details
		/// </summary>
		public static RoutedUICommand OpenPlanResult { get; private set; }
		
		/// <summary>
		/// Command to refresh the plans tree view
		/// </summary>
		public static RoutedUICommand RefreshPlansFolder { get; private set; }
		#endregion
		
		/// <summary>
		/// Commands are created once per process; the second argument is the command name and the
		/// text comes from localized resources.
		/// </summary>
		static PlansUICommands()
		{
			CreatePlan = new RoutedUICommand(PlansUIResources.CreatePlan, "CreatePlan", typeof(PlansUICommands));
			RefreshPlansFolder = new RoutedUICommand(PlansUIResources.Refresh, "RefreshPlans", typeof(PlansUICommands));
			// The command name "OpenPlans" differs from the property name OpenPlanResult, so
			// anything that looks a command up by name must use "OpenPlans".
			OpenPlanResult = new RoutedUICommand(PlansUIResources.OpenPlan, "OpenPlans", typeof(PlansUICommands));
			CopyPlanURL = new RoutedUICommand(PlansUIResources.CopyURL, "CopyPlanURL", typeof(PlansUICommands));

		}
	}
}
