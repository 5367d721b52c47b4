/*
 * Picks the hierarchical data template for tree items. It looks up the
 * "SourceWorkItemDataTemplate" resource through the container's resource lookup and returns null
 * if none is found or it is not a HierarchicalDataTemplate; SourceWorkItemTreeItem items and all
 * others get the same lookup.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.workitem.wizards;
using System.Windows.Markup;

namespace com.ibm.team.scm.workitem.util
{
    public class LCSSourceDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is SourceWorkItemTreeItem)
            {
                   return ((FrameworkElement)container).TryFindResource("SourceWorkItemDataTemplate") as HierarchicalDataTemplate;
            }
            return ((FrameworkElement)container).TryFindResource("SourceWorkItemDataTemplate") as HierarchicalDataTemplate;
        }
    }
    
}
