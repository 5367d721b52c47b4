using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Tracing levels, from none up to all.
    /// </summary>
    public enum TRACING
    {
        none,
        events,
        all,
    }
}
