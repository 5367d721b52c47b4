/*
 * One-method interface: Matches takes a repository URL and a URI and returns a bool.
 */
using System;

namespace com.ibm.team.process.ui.events
{
    public interface WebBrowserClickEventKeyMatcher
    {
        bool Matches(String repositoryURL, String uri);
    }
}
