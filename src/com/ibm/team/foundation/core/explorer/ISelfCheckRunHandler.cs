/*
 * Contract for a handler that runs a self-check and returns its CategoryStatus.
 */
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.explorer
{
    public interface ISelfCheckRunHandler
    {
        CategoryStatus RunSelfCheck();
    }
}
