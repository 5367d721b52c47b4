/*
 * Chooses a HierarchicalDataTemplate for each tree node by its ChangesetTreeItemType. Templates
 * are looked up by resource key on the control that LoadResults registered in
 * ChangesetTreeItem.control. Objects that are not ChangesetTreeItem, and types not listed here,
 * get null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.data;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Choose the templates (attach converters) for each node type
    /// </summary>
    public class ChangeSetChangesTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object node, DependencyObject container)
        {
            ChangesetTreeItem treeNode = node as ChangesetTreeItem;
            if (node != null && treeNode != null)
            {
                switch (treeNode.Type)
                {
                    case ChangesetTreeItemType.COMPONENT:
                        // FindResource throws when the key is missing, and "as" yields null when
                        // the resource is not a HierarchicalDataTemplate.
                        return ChangesetTreeItem.control.FindResource("ComponentDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.FOLDER:
                    case ChangesetTreeItemType.IN_FOLDER:
                    case ChangesetTreeItemType.OUT_FOLDER:
                        return ChangesetTreeItem.control.FindResource("ChangesetFolderDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.FILE:
                        return ChangesetTreeItem.control.FindResource("ChangesetFileDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.SYMLINK:
                        return ChangesetTreeItem.control.FindResource("ChangesetSymLinkDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.CHANGESET:
                        return ChangesetTreeItem.control.FindResource("ChangeSetDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.UNRESOLVED:
                    case ChangesetTreeItemType.GROUP:
                    case ChangesetTreeItemType.RELATED_GROUP:
                        return ChangesetTreeItem.control.FindResource("UnresolvedOrGroupDataTemplate") as HierarchicalDataTemplate;
                    case ChangesetTreeItemType.BASELINE:
                        return ChangesetTreeItem.control.FindResource("BaselineDataTemplate") as HierarchicalDataTemplate;
                }
            }
            // Returning null leaves WPF to apply its default template choice.
            return null;
        }
    }
}
