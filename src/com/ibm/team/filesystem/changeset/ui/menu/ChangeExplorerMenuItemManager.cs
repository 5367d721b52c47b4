/*
 * Builds the context-menu entries for a selection in a change set tree from the set of item types
 * that the selection contains. When there is exactly one type, it maps to fixed handlers: compare
 * and access control for files, and access control only for folders. When there are several types,
 * the only possible entry is expand-children, and it is dropped if any type is FILE or UNKNOWN.
 * Each handler and the expand entry are built around the control passed to the constructor, and an
 * empty result is returned as null rather than as an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.ui.menu
{
    public class ChangeExplorerMenuItemManager
    {
        /// <summary>
        /// Shared with every handler this manager creates, so all menu actions operate on the same
        /// control.
        /// </summary>
        ChangeSetBaseControl control;

        public ChangeExplorerMenuItemManager(ChangeSetBaseControl control)
        {
            this.control = control;
        }

        /// <summary>
        /// Callers must treat null as "no menu": {FOLDER} gives one item, while {CHANGESET} or an
        /// empty set gives null. The set itself must not be null, because Count is read directly.
        /// </summary>
        public List<ContributedMenuItem> GetMenuItems(HashSet<ChangesetTreeItemType> types)
        {
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            // A selection whose items all share one type gets that type's entries; a mixed selection
            // gets the mixed-selection entries, and an empty set falls through with no items.
            if (types.Count == 1)
            {
                AddMenuItemsForHomogeneous(types.First(), menuItems);
            }
            else if (types.Count > 1)
            {
                AddMenuItemsForNonhomogeneous(types, menuItems);
            }

            if (menuItems.Count == 0)
                return null;

            return menuItems;
        }       

        private void AddMenuItemsForHomogeneous(ChangesetTreeItemType type, List<ContributedMenuItem> collection)
        {
            // Types with no case here, such as UNKNOWN, fall out of the switch and add nothing,
            // just like the listed no-op cases. The order of the Add calls sets the menu order, so
            // for files the compare entry comes first.
            switch(type)
            {

                case ChangesetTreeItemType.FILE:
                    collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
                    collection.Add(new ChangeAccessControlHandler(control).GetContributedMenuItem());
                break;
                case ChangesetTreeItemType.FOLDER:
                    collection.Add(new ChangeAccessControlHandler(control).GetContributedMenuItem());
                    break;
                case ChangesetTreeItemType.BASELINE:
                case ChangesetTreeItemType.COMPONENT:
                case ChangesetTreeItemType.IN_FOLDER:
                case ChangesetTreeItemType.OUT_FOLDER:
                case ChangesetTreeItemType.SYMLINK:
                case ChangesetTreeItemType.CHANGESET:
                case ChangesetTreeItemType.UNRESOLVED:
                case ChangesetTreeItemType.GROUP:
                case ChangesetTreeItemType.RELATED_GROUP:
                    break;
            }          
        }

        private void AddMenuItemsForNonhomogeneous(HashSet<ChangesetTreeItemType> types, List<ContributedMenuItem> collection)
        {
            if (types != null)
            {
                bool showExpandMenu = true;
                // Once FILE or UNKNOWN is seen, the flag cannot become true again, so the loop
                // stops early: {FOLDER, COMPONENT} keeps the expand entry, while {FOLDER, FILE}
                // drops it.
                foreach (ChangesetTreeItemType type in types)
                {
                    switch(type)
                           {

                        case ChangesetTreeItemType.FILE:
                            showExpandMenu = false;
                        break;
                        case ChangesetTreeItemType.UNKNOWN:
                            showExpandMenu = false;
                            break;
                    }
                    if (!showExpandMenu)
                        break;
                }

                if (showExpandMenu)
                    collection.Add(GetExpandChildrenMenu());
            }
        }

        /// <summary>
        /// Assembled by hand instead of through a handler's GetContributedMenuItem. The
        /// ExpandChildren command is paired with the handler's binding, so choosing the entry runs
        /// that handler, and the entry is placed in the "other" group with low relevance.
        /// </summary>
        private ContributedMenuItem GetExpandChildrenMenu()
        {
            var item = new ContributedMenuItem();
            ExpandChildrenHandler handler = new ExpandChildrenHandler(control);

            item.Command = ChangeSetExplorerCommands.ExpandChildren;
            item.Header = ChangeSetExplorerResources.ExpandChildrenMenu;
            item.CommandBindings.Add(handler.Binding);
            item.MenuGroup = MenuGroup.GroupOther;
            item.Relevance = Relevance.Low;

            return item;
        }

    }
}
