/*
 * Adds a Remove entry to the advice tree's context menu, but only when every selected element is
 * an AdviseDataWrapper. Otherwise it adds nothing and returns, so a mixed selection shows no
 * Remove entry. The entry goes into the additions group.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.teamadvisor.resources;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.wrapper;
using System.Collections.Generic;

namespace com.ibm.team.process.ui.teamadvisor.menucontributions
{
    /// <summary>
    /// Custom Context menu for the advise item tree
    /// </summary>
    public class AdviseItemsMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            // If even one selected element is of another type, no item is added.
            if (!selection.AreAllOfType(typeof(AdviseDataWrapper)))
                return; 

            ContributedMenuItem removeMenu = new ContributedMenuItem();
            removeMenu.Header = TeamAdvisorResources.Remove_Menu;
            removeMenu.Icon = ImageUtil.GetImage(ImageUtil.REMOVE_OBJ);
            removeMenu.MenuGroup = MenuGroup.ADDITIONS;
            removeMenu.Relevance = 50; 
            result.Add(removeMenu);
        }
    }
}
