using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.workitem.common.rest.internalrest
{
    /// <summary>
    /// IScriptProvider Rest Interface to support REST services for provide script file
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.service.internal.rest.IScriptProviderService")]
    public interface IScriptProviderService
    {
        /// <summary>
        /// Get File based on the stored ScriptURL
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        string getFile(ScriptUriParams parm, IProgressMonitor monitor);
    }
}
