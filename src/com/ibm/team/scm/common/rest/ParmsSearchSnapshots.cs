using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getSearchSnapshots: the snapshots of a workspace or
    /// stream whose name matches (baselineSetNameKind), at most maxResultSize of them.
    /// </summary>
    public class ParmsSearchSnapshots : IParameterWrapper
    {
        public String workspaceItemId;
        public String baselineSetName;
        public String baselineSetNameKind;
        public int? maxResultSize;
    }
}
