/*
 * A process-wide registry that maps a string key to an open FeedsToolWindow, so one window can be
 * reused per key. The singleton is created lazily and subscribes to two mediator events. A removed
 * channel drops the entry keyed by the channel's URL, and a disposed tool window drops whichever
 * entry holds it. Add, delete and both handlers lock the same static object that guards singleton
 * creation, while the lookup methods take no lock.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.events;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds
{
    public class FeedsToolWindowCache
    {
        static object lockinstance = new object();
        private static FeedsToolWindowCache instance;
        private Dictionary<string, FeedsToolWindow> toolWindowRegistry;

        private FeedsToolWindowCache()
        {
            toolWindowRegistry = new Dictionary<string, FeedsToolWindow>();
            FeedsEventMediator.DefaultInstance.ChannelRemoved += new EventHandler<ChannelEventArgs>(OnChannelDeleted);
            VisualStudioFeedsEventsMediator.DefaultInstance.FeedsToolWindowDisposed += new EventHandler<FeedsToolWindowEventArgs>(OnToolWindowDisposed);
        }

        public static FeedsToolWindowCache DefaultInstance
        {
            get
            {
                lock (lockinstance)
                {
                    if (instance == null)
                    {
                        try
                        {
                            // If construction or event subscription throws, the error is traced
                            // and instance stays null, so DefaultInstance returns null and the
                            // next access tries again.
                            instance = new FeedsToolWindowCache();
                        }
                        catch (Exception ex)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "FeedsToolWindowCache: Default instance could not be created. Feeds will open in single document only - " + ex);
                        }
                    }
                }
                return instance;
            }
        }

        public FeedsToolWindow GetToolWindow(String key)
        {
            // Returns null both for an unknown key and for a key that was registered with a null
            // window.
            if (ExistsToolWindow(key))
            {
                return toolWindowRegistry[key];
            }
            return null;
        }

        public bool ExistsToolWindow(String key)
        {
            if((toolWindowRegistry != null ) && toolWindowRegistry.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        public void AddToolWindow(String key, FeedsToolWindow toolWindow)
        {
            lock (lockinstance)
            {
                // An existing key keeps its first window; a second Add with the same key is
                // ignored instead of throwing.
                if (!toolWindowRegistry.ContainsKey(key))
                {
                    toolWindowRegistry.Add(key, toolWindow);
                }
            }
        }

        public void DeleteToolWindow(String key)
        {
            lock (lockinstance)
            {
                if (toolWindowRegistry.ContainsKey(key))
                {
                    FeedsToolWindow view = toolWindowRegistry[key];
                    // The entry is removed before Dispose. Disposal raises
                    // FeedsToolWindowDisposed, which runs OnToolWindowDisposed on this thread;
                    // that handler takes the same lock again, which Monitor allows, and finds
                    // nothing left to remove.
                    toolWindowRegistry.Remove(key);
                    if (view != null)
                    {
                        view.Dispose();
                    }
                }
            }
        }

        private void OnToolWindowDisposed(Object sender, FeedsToolWindowEventArgs args)
        {
            lock (lockinstance)
            {
                FeedsToolWindow view = args.ToolWindow;
                String key = null;
                // The event carries the window and not its key, so the search goes by value. Only
                // the first matching key is taken, and it is removed after the loop so the
                // dictionary is not changed during enumeration.
                foreach (String keyName in toolWindowRegistry.Keys)
                {
                    if (toolWindowRegistry[keyName].Equals(view))
                    {
                        key = keyName;
                        break;
                    }
                }
                if (key != null)
                {
                    toolWindowRegistry.Remove(key);
                }
            }
        }

        private void OnChannelDeleted(Object sender, ChannelEventArgs args)
        {
            lock (lockinstance)
            {
                // Channel URLs serve as keys here. The window is only forgotten, not disposed,
                // unlike in DeleteToolWindow.
                String key = args.Channel.getUrl();

                if (toolWindowRegistry.ContainsKey(key))
                {
                    toolWindowRegistry.Remove(key);
                }
            }
        }
    }
}
