using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getBatchChildEntriesForRoot: the entries of the root folders
    /// of the components of a workspace.
    /// </summary>
    public class ParmsGetBatchChildEntriesForRoot : IParameterWrapper
    {
        public String workspaceItemId;
    }
}
