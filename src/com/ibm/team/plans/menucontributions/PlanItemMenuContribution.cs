/*
 * Adds two items to a context menu, open plan and copy URL, but only when exactly one plan wrapper
 * is selected. PlansTeamArtifactsContributions registers it for PlanWrapper, so the registry calls
 * CreateMenuItems with the current selection and a collection to fill. Each item carries the
 * selected plan as its command parameter and its own command binding, so the command reaches its
 * handler from the menu item itself.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.commands;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.util;

namespace com.ibm.team.plans.menucontributions
{
    class PlanItemMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // The count check guards the [0] index below. A selection of any other size or type
            // adds nothing and leaves result untouched.
            if (selection.Count == 1 && selection.AreAllOfType(typeof(PlanWrapper)))
            {
                // The type check above means this cast yields the plan, not null.
                PlanWrapper planObj = ((object[])selection.SelectedElements)[0] as PlanWrapper;

                ContributedMenuItem openPlanItem = new ContributedMenuItem();
                openPlanItem.Header = PlansUIResources.OpenPlan;
                // Open goes in the first context-command group, and copy URL goes in
                // ContextCommands3 below.
                openPlanItem.MenuGroup = MenuGroup.ContextCommandsFirst1;
                openPlanItem.CommandParameter = planObj;
                openPlanItem.SnapsToDevicePixels = true;
                openPlanItem.Icon = PlansImageCollection.GetImage(PlansImageCollection.PLAN_EDITOR);
                // The binding is added to the item itself, so executing OpenPlanResult from this
                // item finds the open-plan handler.
                openPlanItem.CommandBindings.Add(PlansUICommandHandlers.CreateOpenPlanResultCommandBinding());
                openPlanItem.Command = PlansUICommands.OpenPlanResult;
                openPlanItem.IsEnabled = true;

                result.Add(openPlanItem);

                ContributedMenuItem copyURLItem = new ContributedMenuItem();
                copyURLItem.Header = PlansUIResources.CopyURL;
                copyURLItem.MenuGroup = MenuGroup.ContextCommands3;
                copyURLItem.CommandParameter = planObj;
                copyURLItem.SnapsToDevicePixels = true;

                copyURLItem.CommandBindings.Add
                    (PlansUICommandHandlers.CreateCopyPlanUrlCommandBinding());
                copyURLItem.Command = PlansUICommands.CopyPlanURL;
                copyURLItem.IsEnabled = true;

                result.Add(copyURLItem);
            }
        }
    }

}
