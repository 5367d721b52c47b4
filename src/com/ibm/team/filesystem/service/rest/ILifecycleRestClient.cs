/*
 * Declares a REST client contract with a version check that returns a compatibility DTO and two
 * post calls that return nothing.
 */
using com.ibm.team.filesystem.rest.client.lifecycle.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.rest
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.ILifecycleRestClient")]
    public interface ILifecycleRestClient
    {
        CompatabilityDTO getVerifyVersions(ExpectedVersionParam param, IProgressMonitor monitor);

        /// <summary>
        /// Unlike the other two calls, this one takes no parameter object.
        /// </summary>
        void postShutdown(IProgressMonitor monitor);

        void postTimeout(TimeoutParam param, IProgressMonitor monitor);
    }
}
