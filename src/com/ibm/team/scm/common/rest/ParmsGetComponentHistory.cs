using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getComponentHistory: the change history of a
    /// component in a context, desiredPageSize entries a page.
    /// </summary>
    public class ParmsGetComponentHistory : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public int? desiredPageSize;
    }
}
