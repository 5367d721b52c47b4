/*
 * Declares the two routed UI commands used by the plan menu items and their bindings; the static
 * constructor creates both once, labelled with resource text.
 */
using System.Windows.Input;

using com.ibm.team.plans.util;

namespace com.ibm.team.plan.workitem.commands
{
    public  class PlansWorkItemCommands
    {
        public static RoutedUICommand AllPlannedItems { get; private set; }
        public static RoutedUICommand MYPlannedItems;
        static PlansWorkItemCommands()
        {
            AllPlannedItems = new RoutedUICommand(PlansUIResourcesUtil.AllPlannedItems, "AllPlannedItems", typeof(PlansWorkItemCommands));
            MYPlannedItems = new RoutedUICommand(PlansUIResourcesUtil.MyPlannedItems, "MyPlannedItems", typeof(PlansWorkItemCommands));
        }
    }
}
