using System.Collections.Generic;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// The session cookies of the OSLC providers the user logged in to in the picker, by provider,
    /// kept for the rest of the session so that the login is not asked again.
    /// </summary>
    internal static class RelatedChangeRequestCookieMap
    {
        public static readonly Dictionary<string, string> map = new Dictionary<string, string>();
    }
}
