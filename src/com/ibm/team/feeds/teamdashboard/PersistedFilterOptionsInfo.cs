/*
 * Immutable record of a persisted filter option, built from strings. The status string becomes a
 * bool.
 */
using System;

namespace com.ibm.team.feeds.teamdashboard
{
    public class PersistedFilterOptionsInfo
    {
        public string Type { get; private set; }
        public string Id { get; private set; }
        public bool Status { get; private set; }

        public PersistedFilterOptionsInfo(String id, String type, String status)
        {
            Type = type;
            Id = id;
            // Defaults to false, so a null, empty or unrecognised status stays false. For example
            // "TRUE" gives true and "yes" gives false.
            Status = false;

            if (!String.IsNullOrEmpty(status) && status.Equals("true", StringComparison.InvariantCultureIgnoreCase))
            {
                Status = true;
            }
        }
    }
}
