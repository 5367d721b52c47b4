using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.postGetConsolidatedChanges: one page (from
    /// nextPageDescriptor) of the changes of the given change sets consolidated.
    /// </summary>
    public class ParmsGetConsolidatedChanges : IParameterWrapper
    {
        public String[] changeSetIds;
        public int? nextPageDescriptor;
    }
}
