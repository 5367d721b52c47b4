/*
 * Chooses the editor links tree template by item type: an EditorLinksTreeItem gets the item
 * template, and anything else, including null, gets the root template, both looked up as resources
 * from the container.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.repository.service;


namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Template selector for Editor Links list
    /// </summary>
    public class EditorLinksTreeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is EditorLinksTreeItem)
            {
                // The container must be a FrameworkElement or the cast throws; a missing resource,
                // or one that is not a HierarchicalDataTemplate, yields null.
                HierarchicalDataTemplate template = ((FrameworkElement)container).TryFindResource("LinksTreeItemDataTemplate") as HierarchicalDataTemplate;
                return template;
            }
            else
            {
                HierarchicalDataTemplate template = ((FrameworkElement)container).TryFindResource("LinksTreeRootDataTemplate") as HierarchicalDataTemplate;
                return template;
            }
        }
    }
}
