/*
 * Picks the tree view data template for each item in the new repository workspace tree. A
 * NewRepoWSTreeItem gets the stream, project area or component template according to its Type.
 * Anything else falls back to CommonDataTemplate, including null items, other TreeItem kinds and
 * other Type values.
 */
using com.ibm.team.foundation.ui;
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Makes a decision which data template to use based on the type of the data item.
    /// </summary>
    public class NewRepositoryWorkspaceTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is TreeItem)
            {
                NewRepoWSTreeItem treeItem = item as NewRepoWSTreeItem;
                if (treeItem != null)
                {
                    switch (treeItem.Type)
                    {
                        case NewRepoWSTreeItemType.STREAM:
                            // Templates are looked up by key in the container's resources, so the
                            // container must be a FrameworkElement. A missing key, or a resource
                            // that is not a HierarchicalDataTemplate, yields null.
                            return ((FrameworkElement)container).TryFindResource("NewWSStreamDataTemplate") as HierarchicalDataTemplate;
                        case NewRepoWSTreeItemType.PROJECTAREA:
                            return ((FrameworkElement)container).TryFindResource("NewWSProjectAreaDataTemplate") as HierarchicalDataTemplate;
                        case NewRepoWSTreeItemType.COMPONENT:
                            return ((FrameworkElement)container).TryFindResource("NewWSComponentDataTemplate") as HierarchicalDataTemplate;
                    }
                }
            }
            return ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
        }
    }
}
