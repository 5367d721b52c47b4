using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.handlers
{
    /**
	 * A simple static container for storing map between cookies and CR ids.
	 */
    public class ChangeRequestCookieMap
    {

        /// <summary>
        /// Keyed by cookie, valued by change request id. Static, so every caller in the process
        /// shares one map, and the plain Dictionary does no locking.
        /// </summary>
        public static Dictionary<string, string> map = new Dictionary<string, string>();

    }
}
