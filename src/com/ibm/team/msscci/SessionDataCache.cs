using System;


namespace com.ibm.team.msscci.@internal
{
    /// <summary>
    /// Per-session data for the management dialog; only SandboxPath is static and so shared by
    /// every instance and operation.
    /// </summary>
    public class SessionDataCache
    {
        // Sandbox properties
        internal String WorkitemItemId { get; set; }
        internal String ProjectPath { get; set; }
        // sandbox path; use a static information since SessionDataCache is cleaned up when Management screen is closed.
        internal static String SandboxPath { get; set; }

        internal SessionDataCache()
        {
            // Sandbox properties
            WorkitemItemId = null;
            ProjectPath = null;
        }

        /// <summary>
        /// Cleans up data that doesnt make any sense after the Management dialog always closes the repositories
        /// </summary>
        internal static void Reset()
        {
            // Operations that need the sandbox fail their sanity check after this until the path
            // is set again.
            SandboxPath = null;
        }
    }
}
