/*
 * Picks a tree item's WPF data template by its runtime type. Data that is not a TreeItem gets no
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui
{
    public class CheckboxTreeItemTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            TreeItem treeItem = item as TreeItem;
            if (treeItem == null) {
                return null;
            }
            string templateName;
            // The pending-children type is tested first, so it wins if an item matches both types.
            if (treeItem is PendingChildrenComputer.PendingChildrenTreeItem)  {
                templateName = "PendingChangesNodeTemplate";
            } else if (treeItem is CheckboxTreeItem) {
                templateName = "CheckboxTreeItemTemplate";
            } else {
                templateName = "CommonTreeItemDataTemplate";
            }
            // Resources are searched from the container upward, and a missing name yields null.
            return ((FrameworkElement)container).TryFindResource(templateName) as DataTemplate;
        }
    }
}
