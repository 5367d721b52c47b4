using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getWorkspace: the workspace or stream with the given item id.
    /// </summary>
    public class ParmsGetWorkspace : IParameterWrapper
    {
        public String workspaceItemId;
    }
}
