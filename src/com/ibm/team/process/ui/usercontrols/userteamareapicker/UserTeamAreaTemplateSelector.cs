/*
 * Picks the tree template for a node by its item type. Team areas, project areas and users each
 * get a named hierarchical template looked up from the container's resources. Anything else falls
 * back to CommonDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker
{
  public class UserTeamAreaTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object item,
               DependencyObject container)
    {
      if (item != null && item is TreeItem)
      {
        UserTeamAreaTreeItem userTeamTreeItem = item as UserTeamAreaTreeItem;
        if (userTeamTreeItem != null)
        {
          if (userTeamTreeItem.Type.Equals(UserTeamAreaTreeItemType.TEAMAREA))
          {
            // TryFindResource searches upward from the container, and the as cast gives null if
            // the resource is missing or is not a HierarchicalDataTemplate.
            return ((FrameworkElement)container).TryFindResource("UTAPickerTeamAreaDataTemplate") as HierarchicalDataTemplate;
          }
          else
             if (userTeamTreeItem.Type.Equals(UserTeamAreaTreeItemType.PROJECTAREA))
             {
               return ((FrameworkElement)container).TryFindResource("UTAPickerProjectAreaDataTemplate") as HierarchicalDataTemplate;
             }
             else
               if (userTeamTreeItem.Type.Equals(UserTeamAreaTreeItemType.USER))
               {
                 return ((FrameworkElement)container).TryFindResource("UTAPickerUserDataTemplate") as HierarchicalDataTemplate;
               }
        }
      }
      // Reached for non-TreeItem data, plain TreeItems and any item type not matched above.
      return ((FrameworkElement)container).TryFindResource("CommonDataTemplate") as HierarchicalDataTemplate;
    }
  }
}
