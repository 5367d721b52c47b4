using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getAccessGroups: the access groups with the given
    /// context ids (all when null) whose name matches the filter.
    /// </summary>
    public class ParmsGetAccessGroups : IParameterWrapper
    {
        public String[] groupContextIds;
        public String nameFilter;
    }
}
