using com.ibm.team.plans.resources;

namespace com.ibm.team.plans.util
{
    /// <summary>
    /// This class is the entry point for accessing plans UI strings
    /// </summary>
    public class PlansUIResourcesUtil
    {
        // QueryResult context menu
        public static string AllPlannedItems
        {
            // These pass through to the generated resources so that code outside this assembly can
            // read the internal strings.
            get { return PlansUIResources.AllPlannedItems; }
        }

        public static string AllPlannedItems_Menu
        {
            get { return PlansUIResources.AllPlannedItems_Menu; }
        }

        public static string MyPlannedItems
        {
            get { return PlansUIResources.MyPlannedItems; }
        }

        public static string MyPlannedItems_Menu
        {
            get { return PlansUIResources.MyPlannedItems_Menu; }
        }

        // Query Results    
        public static string PlannedWorkItemsTitle
        {
            get { return PlansUIResources.PlannedWorkItemsTitle; }
        }

        public static string MyPlannedWorkItemsTitle
        {
            get { return PlansUIResources.MyPlannedWorkItemsTitle; }
        }

        // Used to create a description of a plan
        public static string PlannedItems
        {
            get { return PlansUIResources.PlannedItems; }
        }

    }
}
