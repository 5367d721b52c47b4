/*
 * Picks the WPF data template for a change-set tree node by its item type. Templates are looked up
 * by resource key through the shared ChangesetTreeItem.control, and several types share one
 * template; for example, all three folder kinds use the folder template. A node that is not a
 * ChangesetTreeItem, or whose type has no case here, gets null, which leaves template choice to
 * WPF.
 */
namespace com.ibm.team.filesystem.ui.usercontrols
{
   using System.Windows;
   using System.Windows.Controls;
   using com.ibm.team.filesystem.ui.data;

   public class ChangeSetChangesTemplateSelector : DataTemplateSelector
   {
      public override DataTemplate SelectTemplate(object node, DependencyObject container)
      {
         ChangesetTreeItem item = node as ChangesetTreeItem;

         // Anything that is not a ChangesetTreeItem falls through to the null return.
         if (node != null && item != null)
         {
            switch (item.Type)
            {
               case ChangesetTreeItemType.COMPONENT:
               case ChangesetTreeItemType.SUB_COMPONENT:
                  // FindResource throws if the key is not found from that control; the cast yields
                  // null if the resource is not a HierarchicalDataTemplate.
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
               // UNKNOWN items get a generic template instead of null.
               case ChangesetTreeItemType.UNKNOWN:
                   return ChangesetTreeItem.control.FindResource("CommonDataTemplate") as HierarchicalDataTemplate;
            }
         }
         return null;
      }
   }
}
