using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getSearchComponents2: one page of the components of
    /// an owner (all components when no owner is given), optionally those whose name matches a
    /// pattern; lastComponentModifiedDate (milliseconds) continues after the last component of the
    /// previous page.
    /// </summary>
    public class ParmsGetComponentsByOwner : IParameterWrapper
    {
        public String ownerItemNamespace;
        public String ownerItemType;
        public String ownerItemId;
        public String namePattern;
        public bool? exact;
        public bool? ignoreCase;
        public int? pageSize;
        public long? lastComponentModifiedDate;
    }
}
