using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getWorkspaces: the workspaces of an owner, or the streams of
    /// a project area; with neither, all workspaces.
    /// </summary>
    public class ParmsGetWorkspaces : IParameterWrapper
    {
        public String ownerItemId;
        public String projectAreaItemId;
    }
}
