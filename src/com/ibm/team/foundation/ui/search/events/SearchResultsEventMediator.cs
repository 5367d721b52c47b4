/*
 * A lazily created, process-wide single instance that relays double-clicks on search results to
 * subscribers. RaiseDoubleClickedEvent calls each subscribed handler in turn with the sender and
 * an argument holding the repository URL and the result list. A handler that throws is traced as a
 * warning, and the remaining handlers still run.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.search.data;


namespace com.ibm.team.foundation.ui.search.events
{
    public class SearchResultsEventMediator 
    {
        private SearchResultsEventMediator () {
        }

        public static SearchResultsEventMediator DefaultInstance {
            get {
                // The lock stops two threads from each creating an instance on first access.
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new SearchResultsEventMediator ();
                    }                    
                }
                
                return instance;
            }
        }

        private EventHandler<SearchResultsEventArgument> SearchViewItemChanged;
        public event EventHandler<SearchResultsEventArgument> SearchViewItemDoubleClicked {
            add { SearchViewItemChanged = (EventHandler<SearchResultsEventArgument>)Delegate.Combine(SearchViewItemChanged, value); }
            remove { SearchViewItemChanged = (EventHandler<SearchResultsEventArgument>)Delegate.Remove(SearchViewItemChanged, value); }
        }

        public void RaiseDoubleClickedEvent (object sender, String repositoryURL, List<ISearchResultObject> objectList) {
            if (SearchViewItemChanged != null) {
                // Invoking each listener separately, rather than the multicast delegate as a
                // whole, lets one failure leave the others running.
                Delegate[] listeners = SearchViewItemChanged.GetInvocationList ();
                foreach (Delegate listener in listeners) {
                    try {
                        // Each listener receives its own argument object.
                        listener.DynamicInvoke (new Object[] { sender, new SearchResultsEventArgument (repositoryURL, objectList) });
                    } catch (Exception e) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DoubleClickEvent : " + e.Message);
                    }

                }
            }
        }

        private static readonly object lockInstance = new object();
        private static SearchResultsEventMediator instance = null;
    }
}
