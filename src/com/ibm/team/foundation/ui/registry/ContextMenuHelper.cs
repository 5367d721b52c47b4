/*
 * Merges menu item contributions from MenuContributionRegistry into a WPF ContextMenu, Menu or
 * MenuItem. Each Contribute method first strips what it added on an earlier call, namely
 * ContributedMenuItem and ContributedSeparator entries. It then gathers the registry's items for
 * the selection plus any extra items, sorts them, and inserts each group at the end of the section
 * after a separator named for that group, appending such a separator if none exists. Finally it
 * collapses separators that would show at the start, at the end or next to each other.
 * CreateSeparator uses the same naming, so callers can lay out group sections ahead of time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.registry
{
  public class ContextMenuHelper
  {

    /// <summary>
    /// The comparer holds no state, so one shared instance serves every sort.
    /// </summary>
    private static readonly MenuItemComparer COMPARER = new MenuItemComparer();

    /// <summary>
    /// Marks separators appended by this class so RemoveOldContributedItems deletes them on the
    /// next call, while separators from CreateSeparator are plain Separator objects and stay.
    /// </summary>
    private class ContributedSeparator : Separator
    {
    }

    /// <summary>
    /// Gets the context menu item contributions that match the given viewElements
    /// </summary>
    public static ContributedMenuItem[] GetContextMenuItemContributions(Selection selection)
    {
      if (selection != null && selection.Count > 0)
      {
        return MenuContributionRegistry.INSTANCE.GetContextMenuItemContributions(selection);
      }
      // An empty selection yields an empty array rather than null.
      return new ContributedMenuItem[0];
    }

    public static ContextMenu ContributeItemsToContextMenu(Selection element, ContextMenu existingContextMenu)
    {
      return ContributeItemsToContextMenu(element, null, existingContextMenu);
    }

    /// <summary>
    /// Creates a new context menu or if existing is not null: adds additional items to this context menu.
    /// Removes old contributed items before adding new ones.
    /// </summary>
    public static ContextMenu ContributeItemsToContextMenu(Selection selection, ContributedMenuItem[] additionalItems, ContextMenu existingContextMenu)
    {
      if (existingContextMenu != null)
      {
        // Old contributions are removed first so that items for a previous selection do not pile
        // up across repeated calls.
        RemoveOldContributedItems(existingContextMenu);
      }

      List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
      if (selection != null && selection.Count > 0)
      {
        MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(selection, menuItems);
      }
      if (additionalItems != null && additionalItems.Length > 0)
      {
        menuItems.AddRange(additionalItems);
      }

      if (menuItems.Count != 0)
      {
        // A new menu is created only when there is something to add, so with a null menu and no
        // items the method returns null.
        if (existingContextMenu == null)
        {
          existingContextMenu = new ContextMenu();
        }

        InsertGroupsAndMenuItems(existingContextMenu.Items, menuItems);
      }

      if (existingContextMenu != null)
      {
        HideDoubleSeparators(existingContextMenu.Items);
      }

      return existingContextMenu;
    }

    public static void ContributeItemsToMenu(Selection element, Menu existingMenu)
    {
      ContributeItemsToMenu(element, null, existingMenu);
    }

    /// <summary>
    /// Adds additional items to this menu. Removes old contributed items before adding new ones.
    /// </summary>
    public static void ContributeItemsToMenu(Selection selection, ContributedMenuItem[] additionalItems, Menu existingMenu)
    {
      // Unlike the context menu variant, no menu is created here; a null menu means nothing
      // happens.
      if (existingMenu == null)
      {
        return;
      }
      RemoveOldContributedItems(existingMenu);

      List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
      if (selection != null && selection.Count > 0)
      {
        MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(selection, menuItems);
      }
      if (additionalItems != null && additionalItems.Length > 0)
      {
        menuItems.AddRange(additionalItems);
      }

      if (menuItems.Count != 0)
      {
        InsertGroupsAndMenuItems(existingMenu.Items, menuItems);
      }

      HideDoubleSeparators(existingMenu.Items);
    }

    public static void ContributeItemsToMenuItem(Selection element, MenuItem existingMenuItem)
    {
      ContributeItemsToMenuItem(element, null, existingMenuItem);
    }

    /// <summary>
    /// Adds additional items to this menu item. Removes old contributed items before adding new ones.
    /// </summary>
    public static void ContributeItemsToMenuItem(Selection selection, ContributedMenuItem[] additionalItems, MenuItem existingMenuItem)
    {
      if (existingMenuItem == null)
      {
        return;
      }

      RemoveOldContributedItems(existingMenuItem);

      List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
      if (selection != null && selection.Count > 0)
      {
        MenuContributionRegistry.INSTANCE.CollectContextMenuItemContributions(selection, menuItems);
      }
      if (additionalItems != null && additionalItems.Length > 0)
      {
        menuItems.AddRange(additionalItems);
      }

      if (menuItems.Count != 0)
      {
        InsertGroupsAndMenuItems(existingMenuItem.Items, menuItems);
      }

      HideDoubleSeparators(existingMenuItem.Items);
    }

    /// <summary>
    /// This is an ugly hack, but I dont know a better way to remove separators, that 
    /// adopt their visiblity on changes in the itemlist
    /// </summary>
    private static void HideDoubleSeparators(ItemCollection items)
    {
      // Starts true so that a separator standing before any ordinary item is collapsed. A
      // separator is shown only when an item follows it, that item is not a separator, and some
      // ordinary item came earlier. Example: for [Sep, A, Sep, Sep, B, Sep] only the fourth entry
      // stays visible; the first has nothing before it, the third is followed by a separator and
      // the last is followed by nothing.
      bool lastGroupWasSeparator = true;
      for (int i = 0; i < items.Count; i++)
      {
        object item = items[i];
        if (item is Separator)
        {
          bool showSeparator = ((i + 1) < items.Count)
              && !(items[i + 1] is Separator)
              && (lastGroupWasSeparator == false);
          ((Separator)item).Visibility = showSeparator ? Visibility.Visible : Visibility.Collapsed;
        }
        else
        {
          lastGroupWasSeparator = false;
        }
      }
    }

    private static void InsertGroupsAndMenuItems(ItemCollection existingEntries, List<ContributedMenuItem> menuItems)
    {
      // Sorting makes each group's items adjacent and orders the groups, which the single pass
      // below relies on; it also reorders the caller's list.
      menuItems.Sort(COMPARER);
      int addPosition = -1;
      for (int i = 0; i < menuItems.Count; i++)
      {
        ContributedMenuItem item = menuItems[i];
        // A value of -1 means the insertion point for the current group must be looked up again.
        if (addPosition == -1)
        {
          addPosition = FindOrAddGroupInExisting(existingEntries, item.MenuGroup);
        }

        // Inserting at a rising position keeps the sorted order within the group. Example: Scm
        // items A and B with lookup result 5 land at 5 and 6, and the next Other item triggers a
        // new lookup.
        existingEntries.Insert(addPosition, item);

        // try to save the looping effort: remember if the next menuitem 
        // is in the same group or if we need to clean out position again
        if (((i + 1) < menuItems.Count) && menuItems[i + 1].MenuGroup != item.MenuGroup)
        {
          addPosition = -1;
        }
        else
        {
          addPosition++;
        }
      }
    }

    private class MenuItemComparer : IComparer<ContributedMenuItem>
    {
      public int Compare(ContributedMenuItem x, ContributedMenuItem y)
      {
        if (x.MenuGroup != y.MenuGroup)
        {
          // Groups sort by ascending enum value.
          return (int)x.MenuGroup - (int)y.MenuGroup;
        }
        // Within a group higher Relevance sorts first: for 200 and 100 the result is 100 - 200 =
        // -100, so the 200 item comes first.
        return y.Relevance - x.Relevance;
      }
    }

    /// <summary>
    /// Returns the index just before the separator that follows the group's separator, or the end
    /// of the list, so new items go after the group's existing entries.
    /// </summary>
    private static int FindOrAddGroupInExisting(ItemCollection entries, MenuGroup group)
    {
      string wantedGroupName = Enum.GetName(typeof(MenuGroup), group);
      // Scanning backwards, addPosition holds the index of the nearest separator after the current
      // entry. Example: in [SepScm, X, SepOther, Y], looking for Scm sets addPosition to 2 at
      // SepOther and returns 2 at SepScm, placing items between X and SepOther.
      int addPosition = entries.Count;
      for (int i = entries.Count - 1; i >= 0; i--)
      {
        object entry = entries.GetItemAt(i);
        if (entry is Separator)
        {
          Separator separator = (Separator)entry;
          if (wantedGroupName.Equals(separator.Name))
          {
            return addPosition;
          }
          addPosition = i;
        }
      }
      // With no matching separator, one is appended at the end and the items go after it. Because
      // groups are processed in sorted order, appended sections also follow that order.
      ContributedSeparator wantedGroup = new ContributedSeparator();
      wantedGroup.Name = wantedGroupName;
      entries.Add(wantedGroup);
      return entries.Count;
    }

    private static void RemoveOldContributedItems(ItemsControl menu)
    {
      ItemCollection entries = menu.Items;
      // Walking backwards keeps RemoveAt from shifting entries that are yet to be checked.
      for (int i = entries.Count - 1; i >= 0; i--)
      {
        object entry = entries.GetItemAt(i);
        if (entry is ContributedMenuItem || entry is ContributedSeparator)
        {
          entries.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// Returns a plain Separator, so RemoveOldContributedItems leaves it in place. Its Name matches
    /// what FindOrAddGroupInExisting looks for.
    /// </summary>
    public static Separator CreateSeparator(MenuGroup group)
    {
      return new Separator()
      {
        Name = Enum.GetName(typeof(MenuGroup), group)
      };
    }

  }
}
