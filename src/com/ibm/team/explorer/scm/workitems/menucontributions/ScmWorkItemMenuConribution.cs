/*
 * Adds source-control menu items when every selected element is a FileItem. The selection is
 * copied into a list and wrapped in one Memoizer, which is passed to every provider. In basic mode
 * only the three push contributions are added. Otherwise seven providers contribute in a fixed
 * order, and that call order sets the order of the items in result.
 */
using System.Collections.Generic;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    internal class ScmWorkItemMenuConribution : MenuContribution
    {
        public override void CreateMenuItems(Selection s, ICollection<ContributedMenuItem> result)
        {
            // A null result, a selection containing non-FileItem elements, or null
            // SelectedElements all return without adding anything.
            if (result == null)
            {
                return;
            }
            if (!s.AreAllOfType(typeof(FileItem)))
            {
                //certain folder type invoked this action
                return;
            }
            if (s.SelectedElements == null)
            {
                return;
            }
            List<FileItem> fileItems = new List<FileItem>();
            foreach (object o in s.SelectedElements)
            {
                FileItem fileItem = o as FileItem;
                fileItems.Add(fileItem);
            }
            // The same Memoizer instance is passed to every provider below.
            Memoizer m = new Memoizer(fileItems);

           // Basic mode returns right after the push items, so none of the full-mode providers
           // run.
           if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.BASIC))
            {
                CreateBasicModeMenuContributions(result, m);
                return;
            }

            // The order of these calls decides where each group appears in the menu.
            AddMenuItems(result, new ShareDisconnectMenuProvider().GetContributions(m));
            AddMenuItems(result, new WorkItemsMenuContributionProvider().GetContributions(m));
            AddMenuItems(result, new CheckInDeliverMenuProvider().GetContributions(m));
            AddMenuItems(result, new DeliverMenuProvider().GetContributions(m));
            AddMenuItems(result, new AcceptBaselinesMenuProvider().GetContributions(m));
            AddMenuItems(result, new OlscMenuContributionProvider().GetContributions(m));
            AddMenuItems(result, new DeleteInRepositoryMenuContribution().GetContributions(m));
        }

        private static void CreateBasicModeMenuContributions(ICollection<ContributedMenuItem> result, Memoizer m)
        {
            AddMenuItems(result, new PushCheckedInChangesMenuContribution().GetContributions(m));
            AddMenuItems(result, new PushNewFilesMenuContribution().GetContributions(m));
            AddMenuItems(result, new PushNewFolderMenuContribution().GetContributions(m));
        }

        private static void AddMenuItems(ICollection<ContributedMenuItem> result, IEnumerable<ExplorerMenuItem> items)
        {
            // A provider that returns null contributes nothing, and the remaining providers still
            // run.
            if (result == null || items == null)
            {
                return;
            }
            // The foreach casts each ExplorerMenuItem to ContributedMenuItem; an element of any
            // other type throws InvalidCastException.
            foreach (ContributedMenuItem item in items)
            {
                result.Add(item);
            }
        }
    }
}
