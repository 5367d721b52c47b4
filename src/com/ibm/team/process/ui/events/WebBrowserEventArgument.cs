/*
 * Event data for a web browser link click: repository URL and href, set once by the constructor
 * and passed to each click handler the mediator invokes.
 */
using System;

namespace com.ibm.team.process.ui.events
{

    public class WebBrowserEventArgument : EventArgs
    {
        public String RepositoryURL {get; private set;}
        public String Href {get;private set;}
        
        public WebBrowserEventArgument (String repositoryURL, String href)
        {
                this.RepositoryURL = repositoryURL;
                this.Href = href;
        }
    }
  
    
}
