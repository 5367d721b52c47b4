/*
 * Picks the tree template for each locate-change-set result node by mapping its item type to a
 * resource key, which it looks up from the container element.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    public class LCSResultTreeItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(System.Object node, DependencyObject container)
        {
            FrameworkElement elem = container as FrameworkElement;
            // A node that is not a ResultViewTreeItem, or a container that is not a
            // FrameworkElement, gets null.
            if (elem != null && node is ResultViewTreeItem )
            {
                ResultViewTreeItem item = node as ResultViewTreeItem;
                if (item.Type == ResultTreeItemType.STREAM)
                {
                    // TryFindResource searches upward from the container through the resource
                    // tree. A missing key, or a resource that is not a HierarchicalDataTemplate,
                    // yields null.
                    return (elem.TryFindResource("StreamDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.WORKSPACE)
                {
                    return (elem.TryFindResource("WorkspaceDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.BASELINE_SET)
                {
                    return (elem.TryFindResource("BaseLineSetDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.BASELINE)
                {
                    return (elem.TryFindResource("BaseLineDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.CHANGESET)
                {
                    return (elem.TryFindResource("ChangeSetDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.EXCLUDED_FOLDER)
                {
                    return (elem.TryFindResource("ExcludedFolderDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.INCLUDED_FOLDER)
                {
                    return (elem.TryFindResource("IncludedFolderDataTemplate") as HierarchicalDataTemplate);
                } else if (item.Type == ResultTreeItemType.WORKITEM)
                {
                    return (elem.TryFindResource("WorkItemDataTemplate") as HierarchicalDataTemplate);
                }
            }
            // Item types with no listed key also end here.
            return null;
        }
    }
}
