using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getAllInRepositoryItemHistory: the history of a
    /// versionable of a component across the whole repository.
    /// </summary>
    public class ParmsGetAllInRepositoryItemHistory : IParameterWrapper
    {
        public String componentItemId;
        public String versionableItemNamespace;
        public String versionableItemType;
        public String versionableItemId;
        public bool? requireMergeGraph;
        public bool? includeVersionableStateIds;
        public bool? includeVersionableIdentifiers;
        public bool? showUndoneChanges;
        public int? desiredPageSize;
    }
}
