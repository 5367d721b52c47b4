using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getBaselineSets: the baseline sets (snapshots) of a workspace
    /// or stream.
    /// </summary>
    public class ParmsGetBaselineSets : IParameterWrapper
    {
        public String workspaceItemId;
    }
}
