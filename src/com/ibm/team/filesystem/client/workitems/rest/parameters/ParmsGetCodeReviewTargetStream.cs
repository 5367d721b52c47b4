/*
 * Parameter record carrying a repository URL and a work item id. It names the wrapper interface by
 * its full namespace because that namespace is not imported here.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsGetCodeReviewTargetStream")]
    public class ParmsGetCodeReviewTargetStream : com.ibm.team.filesystem.client.rest.parameters.IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String workItemId;
    }
}
