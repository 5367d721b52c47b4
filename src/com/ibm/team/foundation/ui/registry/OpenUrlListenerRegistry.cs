/*
 * Keeps a lazily created shared set of IOpenUrlListener objects and hands a URL to the first one
 * that reports it can open it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace com.ibm.team.foundation.ui.registry
{
  public class OpenUrlListenerRegistry
  {
    private static OpenUrlListenerRegistry instance;
    public static OpenUrlListenerRegistry DefaultInstance
    {
      get
      {
        if (instance == null)
        {
          instance = new OpenUrlListenerRegistry();
        }
        return instance;
      }
    }

    private HashSet<IOpenUrlListener> listeners;

    private OpenUrlListenerRegistry()
    {
      listeners = new HashSet<IOpenUrlListener>();
    }

    public void Register(IOpenUrlListener listener)
    {
      // HashSet ignores a listener that is already registered.
      listeners.Add(listener);
    }

    public void Unregister(IOpenUrlListener listener)
    {
      if (listeners.Contains(listener))
      {
        listeners.Remove(listener);
      }
    }

    public bool NotifyListeners(DependencyObject dependencyObject, string url)
    {
      // HashSet has no defined enumeration order, so which listener is asked first is not fixed.
      foreach (IOpenUrlListener listener in listeners)
      {
        if (listener.CanOpen(url))
        {
          // The first listener that accepts the URL decides the result, even if Open returns
          // false; the rest are not tried.
          return listener.Open(dependencyObject, url);
        }
      }

      // False means no listener accepted the URL.
      return false;
    }
  }
}
