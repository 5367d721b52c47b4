/*
 * Event data for a context-menu selection in a web browser view: repository URL, link, context and
 * action, all set once by the constructor.
 */
using System;

namespace com.ibm.team.process.ui.events
{

    public class WebBrowserContextMenuEventArgument : EventArgs
    {
        public String RepositoryURL { get; private set;}
        public String Href {get; private set;}
        public String Context {get; private set;}
        /// <summary>
        /// Passed through unchanged from RaiseContextMenuSelected; its meaning is left to the
        /// handlers.
        /// </summary>
        public int Action {get;private set;}
        public WebBrowserContextMenuEventArgument(String repositoryURL, String href, String context, int action)
        {
            this.RepositoryURL = repositoryURL;
            this.Href = href;
            this.Context = context;
            this.Action = action;
        }
    }
}
