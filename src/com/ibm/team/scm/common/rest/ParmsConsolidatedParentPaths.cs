using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.postGetConsolidatedParentPaths: the paths, in a
    /// context, of the parent folders of consolidated changes.
    /// </summary>
    public class ParmsConsolidatedParentPaths : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String[] changeSetIds;
        public String[] parentIds;
        public String[] changedParentIds;
    }
}
