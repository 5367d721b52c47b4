using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getVersionable: one versionable of a component in a
    /// context, named by item (type, namespace, id, and state when not the current one) or by path.
    /// </summary>
    public class ParmsGetVersionable : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public String itemNamespace;
        public String itemType;
        public String itemId;
        public String stateId;
        public String path;
        public bool? includeVersionIdentifier;
    }
}
