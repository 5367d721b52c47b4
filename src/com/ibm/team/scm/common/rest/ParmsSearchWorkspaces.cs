using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getSearchWorkspaces: workspaces and/or streams
    /// (workspaceKind) whose name matches (workspaceNameKind), optionally of the given owners;
    /// ownerItemId and ownerType go together by index.
    /// </summary>
    public class ParmsSearchWorkspaces : IParameterWrapper
    {
        public String workspaceName;
        public String workspaceNameKind;
        public String workspaceKind;
        public String[] ownerItemId;
        public String[] ownerType;
        public int? maxResultSize;
        public bool? includeReadScope;
    }
}
