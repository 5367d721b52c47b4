/*
 * Chooses a WPF hierarchical data template for each node in the connections tree by its node type
 * or interface. It looks the template up by resource key, starting from the item's container.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    public class ConnectionsItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Checks run in order. The repository root and repository nodes each get their own
        /// template. Work item history and SCM items get theirs. Every other TATreeItem, unmatched
        /// item or null falls back to the common template. TryFindResource with "as" yields null
        /// when the key is missing or the resource is not a HierarchicalDataTemplate.
        /// </summary>
        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is TATreeItem)
            {
                TATreeItem tItem = (item as TATreeItem);

                if (tItem.Type.Equals(TATreeItemType.REPOSITORIES_ROOT))
                {
                    return (container as FrameworkElement).TryFindResource("Connections_ConnectionDataTemplate") as HierarchicalDataTemplate;
                }
                else if (tItem.Type.Equals(TATreeItemType.REPOSITORY))
                {
                    return (container as FrameworkElement).TryFindResource("Connections_ConnectionObjectDataTemplate") as HierarchicalDataTemplate;
                }
                else
                {
                    return (container as FrameworkElement).TryFindResource("Connections_CommonDataTemplate") as HierarchicalDataTemplate;
                }
            }
            else if (item != null && item is IWorkItemHistoryTreeItem)
            {
                return (container as FrameworkElement).TryFindResource("WorkItemHistoryObjectDataTemplate") as HierarchicalDataTemplate;
            }
            else if (item != null && item is IScmTreeItem)
            {
                return (container as FrameworkElement).TryFindResource("ScmNodeDataTemplate") as HierarchicalDataTemplate;
            }
            else
            {
                return (container as FrameworkElement).TryFindResource("Connections_CommonDataTemplate") as HierarchicalDataTemplate;
            }
        }
    }
}
