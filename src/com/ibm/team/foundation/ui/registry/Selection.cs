/*
 * Wraps the selected elements together with the view they were selected in. Factories build a
 * selection from one element, a list or an array, and the type checks let contributions decide
 * whether they apply to the whole selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace com.ibm.team.foundation.ui.registry
{
  public class Selection
  {
    public static Selection CreateFromSingle(DependencyObject parentView, object element)
    {
      // A null element is still wrapped, giving Count 1.
      return new Selection(parentView, new object[] { element });
    }

    public static Selection Create<T>(DependencyObject parentView, List<T> elements) where T : class
    {
      // The list is copied into a new array.
      return new Selection(parentView, elements.ToArray());
    }

    public static Selection Create(DependencyObject parentView, object[] elements)
    {
      // The array is kept as given, so later changes to it show through SelectedElements.
      return new Selection(parentView, elements);
    }

    private readonly DependencyObject parentView;
    private readonly object[] selectedElements;

    private Selection(DependencyObject parentView, object[] selectedElements)
    {
      this.parentView = parentView;
      this.selectedElements = selectedElements;
    }

    public object[] SelectedElements
    {
      get { return selectedElements; }
    }

    public int Count
    {
      get { return selectedElements.Length; }
    }

    public DependencyObject ParentView
    {
      get { return parentView; }
    }

    /// <summary>
    /// Each element must be non-null and assignable to type. An empty selection returns false, so
    /// [a, null] and [] both give false.
    /// </summary>
    public bool AreAllOfType(Type type)
    {
      foreach (object o in selectedElements)
      {
        if (o == null || !type.IsAssignableFrom(o.GetType()))
        {
          return false;
        }
      }
      return selectedElements.Length > 0;
    }

    public bool AreAllOfSameType()
    {
      // Types are compared only when there are at least two elements and the first is non-null.
      // Each element must then have exactly the first element's type, so a subclass instance makes
      // the result false. Otherwise the result is simply whether the selection is non-empty; for
      // example, [null, x] gives true.
      if (selectedElements.Length > 1 && selectedElements[0] != null)
      {
        Type type = selectedElements[0].GetType();
        foreach (object o in selectedElements)
        {
          Type otherType = o != null ? o.GetType() : null;
          if (o == null || !type.IsAssignableFrom(o.GetType()) || !type.Equals(otherType))
          {
            return false;
          }
        }
      }
      return selectedElements.Length > 0;
    }

  }

}
