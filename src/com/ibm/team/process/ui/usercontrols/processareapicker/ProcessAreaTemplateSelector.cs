using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>
    /// Selects data template from the resource based on the type of treeitem
    /// </summary>
    public class ProcessAreaTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Chooses the tree template by item type: team areas and project areas get their own
        /// templates, and every other item, including null, gets the common template. Each lookup
        /// returns null if the resource key is not found.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is assumed to be a FrameworkElement; if it is not, element is null and
            // every TryFindResource call below throws.
            FrameworkElement element = container as FrameworkElement;

            //if the item is processAreaTreeItem return the datatemplate of the specific treeitemtype
            if (item != null && item is ProcessAreaTreeItem)
            {
                ProcessAreaTreeItem processAreaTreeItem = item as ProcessAreaTreeItem;
                if (processAreaTreeItem != null)
                {
                    if (processAreaTreeItem.Type.Equals(ProcessAreaTreeItemType.TEAMAREA))
                    {
                        // Finds the data template from the resources using the key
                        HierarchicalDataTemplate temp = element.TryFindResource("PAPickerTeamAreaDataTemplate") as HierarchicalDataTemplate;
                        return temp;
                    }
                    if (processAreaTreeItem.Type.Equals(ProcessAreaTreeItemType.PROJECTAREA))
                    {
                        // Finds the data template from the resources using the key
                        HierarchicalDataTemplate temp = element.TryFindResource("PAPickerProjectAreaDataTemplate") as HierarchicalDataTemplate;
                        return temp;
                    }
                }
            }

            //Else return the common datatemplate
            HierarchicalDataTemplate dataTemplate = element.TryFindResource("PACommonDataTemplate") as HierarchicalDataTemplate;
            return dataTemplate;
        }
    }
}
