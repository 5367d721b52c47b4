/*
 * Offers "Load File" for a single selected file state. The entry is added only when exactly one
 * element is selected, that element is a FileItemWrapper with a FileItemStateId, and SyncCache
 * provides a copy file area. The handler receives the selection's parent view, the file, and a
 * SimpleFileStateProvider for that state id.
 */
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class LoadFileMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A selection of zero elements or of two or more elements adds nothing.
            if (selection.Count != 1)
            {
                return;
            }
            FileItemWrapper file = selection.SelectedElements[0] as FileItemWrapper;
            if ((file == null) || (file.FileItemStateId == null))
            {
                return;
            }

            // Without a copy file area the entry is left out entirely rather than shown disabled.
            if (SyncCache.Instance.GetCopyFileArea() == null)
            {
                return;
            }

            LoadFileHandler handler = new LoadFileHandler(selection.ParentView, file, new SimpleFileStateProvider(file.FileItemStateId));

            ContributedMenuItem thisItem = new ContributedMenuItem();
            
            thisItem.Command = HistoryCommands.LoadFile;
            thisItem.Header = ScmUIHistoryViewResources.LoadFile_Menu;
            thisItem.MenuGroup = MenuGroup.scm_EDIT;
            thisItem.Relevance = Base.RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES;
            // The binding comes from a handler created for this one selection.
            thisItem.CommandBindings.Add(handler.Binding);

            result.Add(thisItem);
        }
    }
}
