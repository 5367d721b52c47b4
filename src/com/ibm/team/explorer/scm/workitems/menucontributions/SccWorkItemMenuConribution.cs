/*
 * Turns a right-click selection of files into menu entries by wrapping the files in one Memoizer
 * and collecting the contributions of four providers into the result.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.client;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    class SccWorkItemMenuConribution : MenuContribution
    {
        public override void CreateMenuItems(Selection s, ICollection<ContributedMenuItem> result)
        {
            // Returns without adding anything unless every selected element is a FileItem, so the
            // providers are only handed file selections.
            if (!s.AreAllOfSameType()) return;
            if (!s.AreAllOfType(typeof(FileItem))) return;
            if (s.SelectedElements == null) return;

            List<FileItem> Items = new List<FileItem>();
            foreach (Object si in s.SelectedElements)
            {
                try
                {
                    FileItem i = si as FileItem;
                    Items.Add(i);
                }
                catch (Exception) { return; }
            }
            // One Memoizer is shared by every provider, so all enable checks judge the same
            // selection; the call order below sets the order in which entries are added to result.
            Memoizer M = new Memoizer(Items);
            AddMenuItems(result, new AssociateRemoveWorkItemMenuProvider().GetContributions(M));
            AddMenuItems(result, new ShowWorkItemsMenuProvider().GetContributions(M));
            AddMenuItems(result, new CheckInDeliverMenuProvider().GetContributions(M));
            AddMenuItems(result, new DeliverMenuProvider().GetContributions(M));
        }

        private static void AddMenuItem(ICollection<ContributedMenuItem> result, ExplorerMenuItem item)
        {
            if (result == null || item == null) return;
            result.Add(item);
        }

        /// <summary>
        /// A null result or null item collection is ignored rather than thrown on.
        /// </summary>
        private static void AddMenuItems(ICollection<ContributedMenuItem> result, ICollection<ExplorerMenuItem> items)
        {
            if (result == null || items == null) return;
            foreach (ExplorerMenuItem i in items)
            {
                result.Add(i);
            }
        }



    }
}
