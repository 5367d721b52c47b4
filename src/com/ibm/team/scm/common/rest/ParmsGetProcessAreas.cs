using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.postGetProcessAreas2: the process areas with the
    /// given item ids; the three arrays go together by index (id, type name such as ProjectArea or
    /// TeamArea, type namespace).
    /// </summary>
    public class ParmsGetProcessAreas : IParameterWrapper
    {
        public String[] processAreaItemIds;
        public String[] processAreaItemName;
        public String[] processAreaItemNamespace;
    }
}
