using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.process
{
    public class ProcessFactory
    {
        /// <summary>
        /// Get the ProcessClient object
        /// </summary>
        /// <returns>ProcessClient object which can be used to obtain information from process server</returns>
        public static com.ibm.team.process.client.IProcessClient GetProcessClient()
        {
            return ProcessClient.GetInstance();
        }
    }
}
