namespace com.ibm.team.process.ui.web
{
    using System;
    using System.Collections.Generic;
    
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;


    /// <summary>
    /// This class contains code that can be used by planning items to 
    /// determine when oslc is sending uris of choice or uris final result of selection.
    /// </summary>
    public class UriHandler
    {
        private static UriHandler instance;

        private static object lockInstance = new Object();

        private Dictionary<String, IUriMatcher> uriMatchers = new Dictionary<String, IUriMatcher>();

        /// <summary>
        /// Returns the default instance of this class
        /// </summary>
        public static UriHandler DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UriHandler();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Creates a new uri handler
        /// </summary>
        public UriHandler() { }

        /// <summary>
        /// Assign a matcher object to a key in the dictionary
        /// </summary>
        /// <param name="keys">string of keys</param>
        /// <param name="matcher">object with matches method</param>
        public void RegisterUriMatcher(String[] keys, IUriMatcher matcher)
        {
            // The first matcher registered for a key wins, and later registrations for the same
            // key are ignored.
            foreach (String key in keys)
            {
                if (!uriMatchers.ContainsKey(key))
                {
                    uriMatchers.Add(key, matcher);
                }
            }
        }

        /// <summary>
        /// Given two URIs, try to figure out if the second uri is a better version of the first i.e.
        /// can the second URI replace the first.
        /// </summary>
        /// <param name="uri1">first uri</param>
        /// <param name="uri2">second uri</param>
        /// <returns>when returns true, uri2 can replace uri1</returns>
        public Boolean UriMatches(String uri1, String uri2)
        {

            // A plain substring relation in either direction counts as a match; for example, "a/b"
            // and "a/b?x=1" match.
            if (uri1.Contains(uri2) || uri2.Contains(uri1))
                return true;

            // look through dictionary
            Dictionary<String, IUriMatcher>.KeyCollection keys = uriMatchers.Keys;

            IUriMatcher matcher = null;
            
            // The dictionary order decides which key is picked when several keys occur in uri1,
            // and only that first matcher is consulted.
            foreach (String key in keys)
            {
                if (uri1.Contains(key))
                {
                    matcher = uriMatchers[key];
                    break;
                }
            }

            // The chosen matcher must also recognise uri2 before its own comparison runs.
            if (matcher != null && matcher.HasMyKey(uri2))
            {
                if (matcher.UriMatches(uri1, uri2))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Always allow navigation to some urls. For example, a url
        /// that was created by the WPF control to indicate that we are done.
        /// </summary>
        /// <param name="uri">uri</param>
        /// <returns>true is this uri is always allowed</returns>
        public Boolean AlwaysAllowNavigationTo(String uri)
        {
            // A null or empty uri counts as always allowed.
            if (String.IsNullOrEmpty(uri))
                return true;

            // *over* generalization of the ifs is dangerous for safety, but at least
            // should not lead to any security issue. Right now, the most important part 
            // is that we do not get stuck anywhere.

            if (uri.ToLower().Contains("javascript") || 
                uri.ToLower().Contains("_selector=smallhover") || 
                uri.ToLower().Contains("smallpreview") || 
                uri.ToLower().Contains("preview=small") || 
                uri.ToLower().Contains("preview=large") ||
                uri.ToLower().Contains("tooltipprovider") ||
                uri.ToLower().Contains("_selector=abbrevdocument") || 
                uri.ToLower().Contains("_selector=fulldocument") ||
                uri.ToLower().Contains("hover=small") ||
                uri.ToLower().Contains("_selector=hover") ||
                uri.ToLower().Contains("rendering=compact") ||
                uri.ToLower().Contains("rendering=full") ||
                uri.ToLower().Contains("/admin") ||
                uri.ToLower().Contains("/auth/authrequired"))
                return true;

            return false;
        }

        /// <summary>
        /// Generic oidc redirection
        /// </summary>
        /// <param name="uri">uri</param>
        /// <returns>true if this uri is oidc generic redirection</returns>
        public Boolean OidcGenericRedirection(String uri)
        {
            // A null or empty uri is treated as a redirection.
            if (String.IsNullOrEmpty(uri))
                return true;

            if (uri.ToLower().Contains("com.ibm.team.repository.service.internal.oidc.ioidcuiinterceptservice") ||
                uri.ToLower().Contains("/jazzop/check_session_iframe")||            
                uri.ToLower().Contains("jsa") ||
                uri.ToLower().Contains("oidc/endpoint"))
                return true;

            return false;
        }

        /// <summary>
        /// Check the url for errors (only OIDC errors..)
        /// </summary>
        /// <param name="uri">the uri</param>
        /// <returns>the error content if available otherwise null</returns>
        public String CheckForErrors(String uri)
        {
            String error = null;
            // Returns null when the uri has no "&error=" parameter. The match is case-sensitive,
            // and a parameter placed first after '?' is not found.
            int postion = uri.IndexOf("&error=");
            if (postion < 0)
            {
                return error;
            }

            String temp = uri.Substring(postion + "&error=".Length);
            // The value ends at the next '&', or at the end of the uri when no '&' follows.
            int next = temp.IndexOf("&");
            if (next < 0)
            {
                error = temp;
            }
            else
            {
                error = temp.Substring(0, next);
            }
            return error;
        }
    }
}
