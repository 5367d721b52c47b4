using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getItemHistory: the history of a versionable (or of
    /// the component when none is given) in a context.
    /// </summary>
    public class ParmsGetItemHistory : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public String versionableItemNamespace;
        public String versionableItemType;
        public String versionableItemId;
        public bool? requireMergeGraph;
        public bool? includeVersionableStateIds;
        public bool? includeVersionableIdentifiers;
        public int? desiredPageSize;
    }
}
