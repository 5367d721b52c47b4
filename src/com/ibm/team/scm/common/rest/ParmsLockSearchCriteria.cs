using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Lock search criteria of IScmRestService.getFindLocks: the locks in the given streams and
    /// components, on the given versionables (the three versionable arrays go together by index),
    /// held by a contributor, at most length of them.
    /// </summary>
    public class ParmsLockSearchCriteria : IParameterWrapper
    {
        public String[] streamItemIds;
        public String[] componentItemIds;
        public String[] versionableItemId;
        public String[] versionableItemType;
        public String[] versionableItemTypeNamespace;
        public String lockedByContributorId;
        public int? length;
    }
}
