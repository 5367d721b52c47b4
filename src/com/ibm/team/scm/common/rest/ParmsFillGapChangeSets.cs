using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getChangeSetsFillingGap: the change sets that fill
    /// the gap before the given change sets in a workspace.
    /// </summary>
    public class ParmsFillGapChangeSets : IParameterWrapper
    {
        public String workspaceItemId;
        public String[] changeSetItemIds;
    }
}
