using System;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Baseline search criteria: baselines of a component, created by a contributor, modified in
    /// a time range (milliseconds), whose name starts with name (ignoring case when
    /// nameIgnoreCase), with the given custom attributes, at most length of them.
    /// </summary>
    public class ParmsBaselineSearchCriteria : IParameterWrapper
    {
        public String componentItemId;
        public String authorContributorItemId;
        public long? modifiedAfterTimestamp;
        public long? modifiedBeforeTimestamp;
        public String name;
        public bool nameIgnoreCase;
        public String versionableItemType;
        public String versionableItemTypeNamespace;
        public ScmCustomAttributeFilter[] customAttributes;
        public int? length;
    }
}
