/*
 * Routes web browser events from their source to registered listeners through one shared, lazily
 * created instance. Link clicks use two separate channels, and each keeps a map from handler to
 * key matcher so that a click reaches only handlers whose matcher accepts the repository URL and
 * href. The main channel also falls back to a handler registered with DefaultKeyMatcher. Context
 * menu, menu request and menu click events go to every subscriber. Every raise method takes the
 * event's invocation list, calls each handler with DynamicInvoke, and logs exceptions as warnings
 * instead of passing them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.events
{

    public class WebBrowserEventMediator
    {
        private static WebBrowserEventMediator instance = null;
        private static readonly object lockInstance = new object();

        //-------------- Delegate Management --------------------------

        internal event EventHandler<WebBrowserEventArgument> WebBrowserLinkClicked;
        internal event EventHandler<WebBrowserEventArgument> ToolWinFormWebBrowserLinkClicked;
        internal event EventHandler<WebBrowserContextMenuEventArgument> WebBrowserContextMenuClicked;
        public event EventHandler<WebBrowserMenuRequestEventArgs> WebBrowserMenuRequestEvent;
        public event EventHandler<WebBrowserMenuClickedEventArgs> WebBrowserMenuClickedEvent;

        private readonly List<WebBrowserClickEventKeyMatcher> keys;
        /// <summary>
        /// Keys are the registered handler delegates themselves. Delegate equality compares target
        /// and method, so entries from GetInvocationList find their matcher here.
        /// </summary>
        readonly IDictionary<Delegate, WebBrowserClickEventKeyMatcher> delegateMap;
        readonly IDictionary<Delegate, WebBrowserClickEventKeyMatcher> delegateMapToolWinForm;
        public bool HasContributorForChangeSetMenu { get; set; }
        private WebBrowserEventMediator()
        {
            // The numbers are only initial capacities; both maps grow as needed.
            this.delegateMap = new Dictionary<Delegate, WebBrowserClickEventKeyMatcher>(5);
            this.delegateMapToolWinForm = new Dictionary<Delegate, WebBrowserClickEventKeyMatcher>(1);
            this.HasContributorForChangeSetMenu = false;
        }
        public static WebBrowserEventMediator DefaultInstance
        {
            get
            {

                // The lock is taken on every get, so two threads racing on the first access still
                // create only one instance.
                lock (lockInstance)
                {

                    if (instance == null)
                    {
                        instance = new WebBrowserEventMediator();
                    }
                }
                return instance;
            }

        }
//Click Event Management

        public bool AddClickListener(EventHandler<WebBrowserEventArgument> handler, WebBrowserClickEventKeyMatcher keyMatcher)
        {
            bool added = false;
            // A handler already present, meaning the same method on the same target, is not added
            // again, and false is returned.
            if (!(this.delegateMap.ContainsKey(handler)))
            {

                this.WebBrowserLinkClicked += handler;
                this.delegateMap.Add(handler, keyMatcher);
                added = true;
            }
            return added;
        }
        public void RemoveClickListener(EventHandler<WebBrowserEventArgument> handler)
        {
            
            // Removing a handler that was never added does nothing.
            if (this.delegateMap.ContainsKey(handler))
            {
                this.WebBrowserLinkClicked -= handler;
                this.delegateMap.Remove(handler);
          }
        }

        /// <summary>
        /// Returns true only if at least one matcher accepted the link. The default handler's call
        /// does not count, so a click handled only by the fallback still returns false.
        /// </summary>
        public bool RaiseClickedEvent(object sender, String repositoryURL,String href)
        {
            bool handlerInvoked = false;

            if (this.WebBrowserLinkClicked != null)
            {
                Delegate[] handlers = this.WebBrowserLinkClicked.GetInvocationList();
                // A single try wraps the whole loop, so an exception from one handler skips the
                // rest of the handlers and the fallback. The method then returns whatever
                // handlerInvoked was at that point.
                try
                {
                    Delegate defaultHandler = null;
                    foreach (Delegate handler in handlers)
                    {
                        WebBrowserClickEventKeyMatcher keyMatcher = null;
                        // TryGetValue leaves keyMatcher null for a handler missing from the map,
                        // and such a handler is skipped.
                        this.delegateMap.TryGetValue(handler, out keyMatcher);
                        // All matching handlers are called, not only the first. For example, if
                        // handlers A and B both match "href", both run in registration order.
                        if (keyMatcher != null && keyMatcher.Matches(repositoryURL, href))
                        {
                            handlerInvoked = true;
                            handler.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                        }
                        // DefaultKeyMatcher.Matches returns false, so this handler is only
                        // recorded here and never called by the test above. If several are
                        // registered, the last one in the invocation list wins.
                        if (keyMatcher is DefaultKeyMatcher)
                        {
                            defaultHandler = handler;
                        }
                    }

                    // Example: handler A has a matcher that rejects the link and handler B uses
                    // DefaultKeyMatcher. A is skipped, B is recorded, and B runs here with the
                    // same arguments.
                    if (!handlerInvoked && defaultHandler != null)
                    {
                        defaultHandler.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                }

            }
            return handlerInvoked;
        }
        public bool AddToolWinFormClickListener(EventHandler<WebBrowserEventArgument> handler, WebBrowserClickEventKeyMatcher keyMatcher)
        {
            bool added = false;
            if (!(this.delegateMapToolWinForm.ContainsKey(handler)))
            {

                this.ToolWinFormWebBrowserLinkClicked += handler;
                this.delegateMapToolWinForm.Add(handler, keyMatcher);
                added = true;
            }
            return added;
        }
        public void RemoveToolWinFormClickListener(EventHandler<WebBrowserEventArgument> handler)
        {

            if (this.delegateMapToolWinForm.ContainsKey(handler))
            {
                this.ToolWinFormWebBrowserLinkClicked -= handler;
                this.delegateMapToolWinForm.Remove(handler);
            }
        }

        /// <summary>
        /// Same matching as RaiseClickedEvent, but with its own handler map and no default
        /// fallback, so unmatched clicks reach no handler.
        /// </summary>
        public bool RaiseToolWinFormClickedEvent(object sender, String repositoryURL, String href)
        {
            bool handlerInvoked = false;

            if (this.ToolWinFormWebBrowserLinkClicked != null)
            {
                Delegate[] handlers = this.ToolWinFormWebBrowserLinkClicked.GetInvocationList();
                try
                {
                    WebBrowserClickEventKeyMatcher keyMatcher = null;
                    foreach (Delegate handler in handlers)
                    {
                        // TryGetValue resets keyMatcher to null when the handler is missing from
                        // the map, so a matcher from the previous iteration is not reused.
                        this.delegateMapToolWinForm.TryGetValue(handler, out keyMatcher);
                        if (keyMatcher != null && keyMatcher.Matches(repositoryURL, href))
                        {
                            handlerInvoked = true;
                            handler.DynamicInvoke(sender, new WebBrowserEventArgument(repositoryURL, href));
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                }

            }
            return handlerInvoked;
        }



        //Context menu click
        public void AddContextMenuClickListener(EventHandler<WebBrowserContextMenuEventArgument> handler)
        {
            // No duplicate check is made here, so adding the same handler twice makes it run twice
            // per selection.
            this.WebBrowserContextMenuClicked += handler;
        }

        public void RemoveContextMenuClickListener(EventHandler<WebBrowserContextMenuEventArgument> handler)
        {
            this.WebBrowserContextMenuClicked -= handler;
            
        }

        /// <summary>
        /// The try is inside the loop, so a failing handler is logged and the remaining handlers
        /// still run. This differs from the click methods.
        /// </summary>
        public void RaiseContextMenuSelected(object sender, String repositoryURL, String href, String context, int action)
        {

            if (this.WebBrowserContextMenuClicked != null)
            {
                Delegate[] handlers = this.WebBrowserContextMenuClicked.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(sender, new WebBrowserContextMenuEventArgument(repositoryURL, href, context, action));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to WebBrowserClick : " + e.Message);
                    }
                }
            }
        }

        /**
         * Passes a menu request to every subscriber of WebBrowserMenuRequestEvent.
         * Subscribers may add menu items to the args or mark the request as handled.
         * 
         * @see WebBrowserMenuRequestEventArgs#Handled
         */
        public void RaiseMenuRequestEvent(object sender, WebBrowserMenuRequestEventArgs args)
        {
            // Every handler receives the same args object, so items or Handled set by one handler
            // are visible to the later ones. Handled is not checked here, and all handlers run
            // regardless.
            if (this.WebBrowserMenuRequestEvent != null)
            {
                Delegate[] handlers = this.WebBrowserMenuRequestEvent.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(sender, args);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to WebBrowserMenuRequestEvent : " + e.Message);
                    }
                }
            }
        }

        /**
         * Passes a menu click to every subscriber of WebBrowserMenuClickedEvent.
         */
        public void RaiseMenuClickedEvent(object sender, WebBrowserMenuClickedEventArgs args)
        {
            // As with menu requests, the single args object is shared across all handlers, and an
            // exception in one handler does not stop the rest.
            if (this.WebBrowserMenuClickedEvent != null)
            {
                Delegate[] handlers = this.WebBrowserMenuClickedEvent.GetInvocationList();
                foreach (System.Delegate handler in handlers)
                {
                    try
                    {
                        handler.DynamicInvoke(sender, args);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to WebBrowserMenuClickedEvent : " + e.Message);
                    }
                }
            }
        }
    }
}
