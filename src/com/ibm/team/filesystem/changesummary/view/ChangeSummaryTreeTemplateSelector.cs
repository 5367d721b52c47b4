/*
 * Chooses a WPF template for each change summary tree node: after checking the node and its
 * container, it looks up a fixed resource key on the container based on the runtime type of the
 * node's handle, and returns the resource only if it is a HierarchicalDataTemplate.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// Picks the tree node template by the node's Handle type: component, folder (parent) or item.
    /// </summary>
    public class ChangeSummaryTreeTemplateSelector : DataTemplateSelector
    {
        #region Public Methods

        public override DataTemplate SelectTemplate(object node, DependencyObject container)
        {
            // Each failed check logs and returns null instead of throwing, and the type test on
            // node keeps the cast below from throwing.
            if (node == null || !(node is ChangeSummaryTreeItem) || container == null || !(container is FrameworkElement))
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ChangeSummaryTreeTemplateSelector.SelectTemplate(): Invalid input");
                return null;
            }
            ChangeSummaryTreeItem changeSummaryTreeItem = (ChangeSummaryTreeItem) node;

            if (changeSummaryTreeItem.Handle == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ChangeSummaryTreeTemplateSelector.SelectTemplate(): Invalid handle");
                return null;
            }

            // The container must be a FrameworkElement because FindResource, which searches that
            // element's resource scope, is called on it.
            FrameworkElement element = container as FrameworkElement;

            // The type tests run in order and the first match returns, so a handle that matches
            // several entry types gets the component template first.
            if (changeSummaryTreeItem.Handle is ChangeSummaryComponentEntry)
            {
                // FindResource throws when the key is not found in the element's resource scope. A
                // resource that is found but is not a HierarchicalDataTemplate yields null.
                object resource = element.FindResource("ChangeSummaryComponentDataTemplate");
                if (resource is HierarchicalDataTemplate)
                {
                    return resource as HierarchicalDataTemplate; 
                }
                return null;
            }

            if (changeSummaryTreeItem.Handle is ChangeSummaryParentEntry)
            {
                object resource = element.FindResource("ChangeSummaryFolderDataTemplate");
                if (resource is HierarchicalDataTemplate)
                {
                    return resource as HierarchicalDataTemplate;
                }
                return null;
            }

            // This branch falls through to the shared null return when the resource is not a
            // HierarchicalDataTemplate, which gives the same result as the branches above.
            if (changeSummaryTreeItem.Handle is ChangeSummaryItemEntry)
            {
                object resource = element.FindResource("ChangeSummaryItemDataTemplate");
                if (resource is HierarchicalDataTemplate)
                {
                    return resource as HierarchicalDataTemplate;
                }
            }
            // Unknown handle types get no template.
            return null;
        }

        #endregion
    }
}
