using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getChangeSetHistory: the states a versionable
    /// passed through within a change set.
    /// </summary>
    public class ParmsGetIntermediateHistory : IParameterWrapper
    {
        public String changeSetItemId;
        public String versionableItemNamespace;
        public String versionableItemType;
        public String versionableItemId;
        public bool? includeVersionableIdentifiers;
    }
}
