/*
 * Reuses the open-in-explorer menu logic. It changes only the header, places the item in the work
 * item links group with relevance 9, and supplies an OpenRelatedChangeSetsHandler to run the
 * command.
 */
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class OpenRelatedChangeSetsMenuContribution : OpenChangeSetMenuContribution
    {
        public OpenRelatedChangeSetsMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage) : base(changeSetExplorerPackage) { }

        protected override void PrepareMenuItem(ContributedMenuItem menuItem)
        {
            menuItem.Header = ChangeSetExplorerResources.OpenRelatedChangeSets_Menu;
            menuItem.MenuGroup = MenuGroup.WorkItemLinks;
            menuItem.Relevance = 9;
        }

        protected override BaseHandler GetMenuHandler(ChangeSetWrapper[] csWrappers)
        {
            return new OpenRelatedChangeSetsHandler(changeSetExplorerPackage, csWrappers);
        }
    }
}
