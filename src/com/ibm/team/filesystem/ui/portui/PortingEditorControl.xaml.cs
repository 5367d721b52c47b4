/*
 * A pending-changes control for the porting editor. It gets its selection from an injected
 * ISelectionProvider and supplies the context menu items PortUIHelper uses when the selection is
 * not a single port-specific type. The menu depends on how many distinct item types are selected
 * and which type that is.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.scm.service;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.portui
{
    public class PortingEditorControl : AbstractPendingChangesControl
    {
        private readonly ISelectionProvider selectionProvider;

        public PortingEditorControl(ISelectionProvider selectionProvider)
        {
            this.selectionProvider = selectionProvider;
        }

        public override System.Collections.Generic.List<PCTreeItem> GetSelectedItems()
        {
            // The selection comes entirely from the provider given to the constructor.
            return selectionProvider.GetSelectedItems();
        }

        public override ContributedMenuItem[] GetContributedMenu(FrameworkElement element, HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            List<ContributedMenuItem> items = new List<ContributedMenuItem>();
            // A single type other than the two outgoing types gives an empty array, so no items
            // are contributed.
            if (types.Count == 1)
            {
                PCTreeItemType type = types.First();
                if (type == PCTreeItemType.OUTGOING_FOLDER || type == PCTreeItemType.CHANGE_OUTGOING)
                {
                    items.Add(new UndoCheckedInChangesHandler(this, new FilesystemOperationContextManager()).GetContributedMenuItem());
                    items.Add(new RelocateHandler(this).GetContributedMenuItem());
                    // Compare is added only for an outgoing change, not for an outgoing folder.
                    if (type == PCTreeItemType.CHANGE_OUTGOING)
                    {
                        items.Add(new OpenInCompareEditorHandler(this).GetContributedMenuItem());
                    }
                    items.Add(GetExpandChildrenMenu());
                }
            }
            else
            {
                // A mixed-type selection gets only the expand-children entry.
                items.Add(GetExpandChildrenMenu());
            }
            return items.ToArray();
        }

        private ContributedMenuItem GetExpandChildrenMenu()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            ExpandChildrenHandler handler = new ExpandChildrenHandler(this);
            // The menu item takes both the handler's command and its binding, so the command can
            // execute from the menu.
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);
            item.MenuGroup = MenuGroup.Slot_9;
            item.Relevance = 0;
            return item;
        }
    }
}
