using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getFindChangeSets: change sets by component, author, kind of
    /// change (changeType: a mask, null for any), suspending contributor, context (workspace,
    /// stream, baseline or snapshot), modification time (milliseconds), name prefix and changed
    /// versionable, at most length of them.
    /// </summary>
    public class ParmsChangeSetSearchCriteria : IParameterWrapper
    {
        public String componentItemId;
        public String authorContributorItemId;
        public int? changeType;
        public String suspendedByContributorItemId;
        public String contextHandleItemId;
        public String contextType;
        public long? modifiedAfterTimestamp;
        public long? modifiedBeforeTimestamp;
        public String name;
        public String versionableItemId;
        public String versionableItemType;
        public String versionableItemTypeNamespace;
        public int? length;
    }
}
