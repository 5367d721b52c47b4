/*
 * Adds two context menu entries for a plan selection, one for all planned items and one for my
 * planned items. It registers for PlanWrapper through the base constructor. CreateMenuItems adds
 * the entries only when exactly one PlanWrapper is selected. Each entry carries the selected plan
 * as its command parameter, a fresh binding from PlansWorkItemCommandHandlers and the matching
 * routed command, so clicking it runs that handler with the plan.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.plan.workitem.commands;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.util;
namespace com.ibm.team.plan.workitem.menucontributions
{
    public class IterationPlanMenuContribution : MenuContributionExtension
    {
        public IterationPlanMenuContribution()
            : base(typeof(PlanWrapper))
        {
        }
        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {

            // A multiple or mixed selection adds nothing, since both commands act on the single
            // plan taken from SelectedElements[0].
            if (1 == selection.Count && selection.AreAllOfType(typeof(PlanWrapper)))
            {
                ContributedMenuItem contributionMenuItemAllPlannedItems = new ContributedMenuItem();
                contributionMenuItemAllPlannedItems.Header = PlansUIResourcesUtil.AllPlannedItems_Menu;
                contributionMenuItemAllPlannedItems.MenuGroup = MenuGroup.NORMAL;
                // The all-items entry gets relevance 11 and the my-items entry gets 10. Apart from
                // the header, the binding and the command, this is the only setting that differs
                // between them.
                contributionMenuItemAllPlannedItems.Relevance = 11;
                contributionMenuItemAllPlannedItems.Icon = PlansImageCollection.GetImage(PlansImageCollection.WORKITEMS);
                contributionMenuItemAllPlannedItems.CommandParameter = selection.SelectedElements[0];
                contributionMenuItemAllPlannedItems.SnapsToDevicePixels = true;
                // The binding sits on the menu item itself, so the routed command finds its
                // handler when raised from this item, wherever the menu is shown.
                contributionMenuItemAllPlannedItems.CommandBindings.Add(PlansWorkItemCommandHandlers.CreateOpenAllPlanedItemsCommandBinding());
                contributionMenuItemAllPlannedItems.Command = PlansWorkItemCommands.AllPlannedItems;
                contributionMenuItemAllPlannedItems.IsEnabled = true;
                result.Add(contributionMenuItemAllPlannedItems);

                ContributedMenuItem contributionMenuMyPlannedItems = new ContributedMenuItem();
                contributionMenuMyPlannedItems.Header = PlansUIResourcesUtil.MyPlannedItems_Menu;
                contributionMenuMyPlannedItems.MenuGroup = MenuGroup.NORMAL;
                contributionMenuMyPlannedItems.Relevance = 10;
                contributionMenuMyPlannedItems.Icon = PlansImageCollection.GetImage(PlansImageCollection.WORKITEMS);
                // This entry gets the same plan object, so both entries act on the one selected
                // plan.
                contributionMenuMyPlannedItems.CommandParameter = selection.SelectedElements[0];
                contributionMenuMyPlannedItems.SnapsToDevicePixels = true;
                contributionMenuMyPlannedItems.CommandBindings.Add(PlansWorkItemCommandHandlers.CreateOpenMyPlanedItemsCommandBinding());
                contributionMenuMyPlannedItems.Command = PlansWorkItemCommands.MYPlannedItems;
                contributionMenuMyPlannedItems.IsEnabled = true;
                result.Add(contributionMenuMyPlannedItems);
              
            }
        }
    }
}
