/*
 * Stores MenuContribution objects keyed by the Type of view element they serve and turns a
 * Selection into menu items. For each non-null selected element it visits the element's runtime
 * type, then recursively that type's interfaces and base type, and asks each registered
 * contribution to add its items. A HashSet shared across one collection lets each contribution run
 * at most once, even when it is reached through several types or several elements. The only
 * instance is INSTANCE, built by the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.ibm.team.foundation.ui.registry
{
  public class MenuContributionRegistry
  {

    public static readonly MenuContributionRegistry INSTANCE = new MenuContributionRegistry();

    /// <summary>
    /// Keys are never removed; a type's list can become empty through the removal methods.
    /// </summary>
    private readonly IDictionary<Type, List<MenuContribution>> contextMenuContributions;

    /// <summary>
    /// Shared empty result for types with no registrations.
    /// </summary>
    private readonly MenuContribution[] EMPTY = new MenuContribution[0];

    private MenuContributionRegistry()
    {
      contextMenuContributions = new Dictionary<Type, List<MenuContribution>>();
    }

    public void AddContextMenuContribution(Type viewElementType, MenuContribution contribution)
    {
      // A list is created on a type's first registration. Registering the same contribution twice
      // adds it twice, although collection still runs it only once.
      if (!contextMenuContributions.ContainsKey(viewElementType))
      {
        contextMenuContributions[viewElementType] = new List<MenuContribution>();
      }

      contextMenuContributions[viewElementType].Add(contribution);
    }

    public void RemoveContextMenuContribution(Type viewElementType, MenuContribution contribution)
    {
      if (!contextMenuContributions.ContainsKey(viewElementType))
      {
        return;
      }

      // List.Remove drops only the first matching occurrence.
      contextMenuContributions[viewElementType].Remove(contribution);
    }

    public void RemoveAllContextMenuContributions(Type viewElementType)
    {
      if (!contextMenuContributions.ContainsKey(viewElementType))
      {
        return;
      }

      // Empties the list but keeps the key.
      int size = contextMenuContributions[viewElementType].Count;
      contextMenuContributions[viewElementType].RemoveRange(0, size);
    }

    private MenuContribution[] GetContextMenuContributions(Type viewElementType)
    {
      if (!contextMenuContributions.ContainsKey(viewElementType))
      {
        return EMPTY;
      }

      // ToArray gives a snapshot, so changes to the registrations made while the caller iterates
      // do not disturb its loop.
      return contextMenuContributions[viewElementType].ToArray();
    }

    /// <summary>
    /// Gets the context menu item contributions that match the given viewElements
    /// </summary>
    public ContributedMenuItem[] GetContextMenuItemContributions(Selection selection)
    {
      List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
      CollectContextMenuItemContributions(selection, menuItems);
      return menuItems.ToArray();
    }

    /// <summary>
    /// Uses the given viewElements to get the actual menuitem contributions from the registry and adds them to the 
    /// given collection of menu items.
    /// </summary>
    /// <param name="selection">The selected items for which the contributions should be collected</param>
    /// <param name="menuItems">A collection object menuitems will be added to. Must not be null.</param>
    /// <returns>the menu items from parameter menuItems</returns>
    public ContributedMenuItem[] CollectContextMenuItemContributions(Selection selection, List<ContributedMenuItem> menuItems)
    {
      HashSet<MenuContribution> querriedMenuContributions = new HashSet<MenuContribution>();
      // Precondition: selection must not be null, since its elements are enumerated directly; null
      // elements are skipped.
      foreach (object element in selection.SelectedElements)
      {
        if (element != null)
        {
          CollectMenuItems(element.GetType(), selection, querriedMenuContributions, menuItems);
        }
      }

      // The returned array holds the whole list, including any items it held before this call.
      return menuItems.ToArray();
    }

    private void CollectMenuItems(Type type, Selection elements, HashSet<MenuContribution> querriedMenuContributions, ICollection<ContributedMenuItem> result)
    {

      MenuContribution[] contributions = GetContextMenuContributions(type);
      foreach (MenuContribution contribution in contributions)
      {
        // HashSet.Add returns false for a contribution already queried in this collection, so its
        // items are not created twice.
        if (querriedMenuContributions.Add(contribution))
        {
          contribution.CreateMenuItems(elements, result);
        }
      }

      // For an element of List<int>, this visits List<int> itself, then interfaces such as
      // IList<int>, then object through BaseType. The recursion stops at object and at interfaces,
      // whose BaseType is null.
      Type[] interfaces = type.GetInterfaces();
      foreach (Type ifType in interfaces)
      {
        CollectMenuItems(ifType, elements, querriedMenuContributions, result);
      }

      Type superType = type.BaseType;
      if (superType != null)
      {
        CollectMenuItems(superType, elements, querriedMenuContributions, result);
      }
    }

    /// <summary>
    /// Sums the registrations over all types, counting duplicates.
    /// </summary>
    public int Count
    {
      get
      {
        int sum = 0;
        foreach (List<MenuContribution> x in contextMenuContributions.Values)
        {
          sum += x.Count;
        }
        return sum;
      }
    }

  }
}
