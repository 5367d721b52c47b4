/*
 * Chooses the tree template for a TeamAdviceTreeItem by the type of its Handle: operation data
 * gets the parent template and sub-operation data the child template.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.process.ui.teamadvisor.view
{
    public class TreeItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is TeamAdviceTreeItem)
            {
                TeamAdviceTreeItem taItem = item as TeamAdviceTreeItem;
                if (taItem.Handle is OperationData)
                {
                    // The resource is looked up from the container upward; a missing key, or a
                    // resource that is not a HierarchicalDataTemplate, yields null. The container
                    // must be a FrameworkElement, or the cast throws.
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("ParentItemDataTemplate") as HierarchicalDataTemplate;
                }
                else if (taItem.Handle is SubOperationData)
                {
                    return (DataTemplate)((FrameworkElement)container).TryFindResource("ChildItemDataTemplate") as HierarchicalDataTemplate;
                }
            }
            // Any other item or Handle type also yields null.
            return null;
        }
    }
}
