using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Tracing levels, from none up to all. SEVERE is another name of events; INFO, INFO_LEVEL and
    /// MESSAGE are other names of all.
    /// </summary>
    public enum TRACING
    {
        none,
        events,
        all,
        SEVERE = events,
        INFO = all,
        INFO_LEVEL = all,
        MESSAGE = all,
    }
}
