/*
 * Recognizes user-profile URIs and decides whether two of them refer to the same user. A lazily
 * created singleton, guarded by a lock, registers its profile key with the default UriHandler.
 * UriMatches requires both URIs to contain that key and then compares the user IDs that GetUserId
 * extracts. GetUserId takes the text after the last itemId= or /users/ marker and stops before a
 * trailing layout=contentOnly parameter.
 */
using System.Collections.Generic;
using com.ibm.team.process.ui.web;

namespace com.ibm.team.process.ui.utils
{
    public class UserUriMatcher : IUriMatcher
    {
        private static object lockInstance = new object();

        private static UserUriMatcher instance;

        public static UserUriMatcher Instance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new UserUriMatcher();
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// UriMatches uses only the first entry; HasMyKey checks every entry.
        /// </summary>
        private List<string> keys = new List<string>()
            {
                "#action=com.ibm.team.repository.viewUserProfile&itemId="
            };

        /// <summary>
        /// Register the uri match
        /// </summary>
        public void RegisterMatcher()
        {
            // Hands a copy of the keys, together with this matcher, to the default UriHandler.
            UriHandler.DefaultInstance.RegisterUriMatcher(keys.ToArray(), this);
        }

        /// <summary>
        /// Check whether the specified uri is matched with current uri
        /// </summary>
        /// <param name="displayedUrl">the specified uri</param>
        /// <param name="currentUri">the uri that current viewing</param>
        /// <returns></returns>
        public bool UriMatches(string displayedUrl, string currentUri)
        {
            // Both arguments must be non-null. A URI lacking the profile key never matches, even
            // if its /users/ form would yield the same ID.
            if (currentUri.Contains(keys[0]) && displayedUrl.Contains(keys[0]) && MatcUsers(displayedUrl, currentUri))
            {
                return true;
            }
            return false;
        }

        public bool HasMyKey(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                foreach (string key in keys)
                {
                    if (uri.Contains(key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// GetUserId returns null only when it finds no marker, and the key check in UriMatches
        /// rules that out before this comparison.
        /// </summary>
        private bool MatcUsers(string displayedUrl, string currentUri)
        {
            string user1 = GetUserId(displayedUrl);
            string user2 = GetUserId(currentUri);

            if (string.Equals(user1, user2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the user ID for specified url string
        /// </summary>
        /// <param name="displayedUrlString"></param>
        /// <returns></returns>
        public string GetUserId(string displayedUrlString)
        {
            string userKey = System.String.Empty;
            int startIndex = -1;

            // The profile action takes precedence: when it is present, the /users/ form is not
            // considered even if it also appears in the string.
            if (displayedUrlString.Contains("#action=com.ibm.team.repository.viewUserProfile&itemId="))
            {
                userKey = "itemId=";
                // LastIndexOf picks the final occurrence, so an earlier copy of the marker in the
                // URL is ignored.
                startIndex = displayedUrlString.LastIndexOf(userKey);
            }
            else if (displayedUrlString.Contains("/users/"))
            {
                userKey = "/users/";
                startIndex = displayedUrlString.LastIndexOf(userKey);
            }
            if (startIndex >= 0)
            {
                // An endIndex of -1, or one that falls before the marker, means no layout suffix
                // follows the ID.
                int endIndex = displayedUrlString.LastIndexOf("?layout=contentOnly");
                if (endIndex < startIndex)
                {
                    endIndex = displayedUrlString.LastIndexOf("&layout=contentOnly");
                }
                string userId = string.Empty;
                // With a suffix, as in "...itemId=_x1&layout=contentOnly", only the text between
                // the marker and the suffix is kept: "_x1".
                if (endIndex < startIndex)
                {
                    // Without a suffix the ID runs to the end of the string, so ".../users/u1"
                    // gives "u1".
                    userId = displayedUrlString.Substring(startIndex + userKey.Length);
                }
                else
                {
                    // The layout suffix here always follows the key.
                    userId = displayedUrlString.Substring(startIndex + userKey.Length, endIndex - startIndex - userKey.Length);
                }
                return userId;
            }
            return null;
        }
    }
}
