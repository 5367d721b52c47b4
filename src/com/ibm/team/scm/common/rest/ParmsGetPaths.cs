using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of the versionable path requests of IScmRichClientRestService: the paths of
    /// versionables of a component in a context. The three versionable arrays go together by index.
    /// </summary>
    public class ParmsGetPaths : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public String[] versionableItemNamespaces;
        public String[] versionableItemTypes;
        public String[] versionableItemIds;
    }
}
