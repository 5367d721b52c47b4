/*
 * Key matcher that never matches; the mediator uses it only to mark a fallback handler.
 */
using System;

namespace com.ibm.team.process.ui.events
{

    public class DefaultKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        public Boolean Matches(String repositoryURL, String uri)
        {
            return false;
        }
    }
  
    
}
