using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of the change set requests of IScmRichClientRestService: the change sets with
    /// the given item ids, with or without their changes, links and reasons.
    /// </summary>
    public class ParmsGetChangeSets : IParameterWrapper
    {
        public String[] changeSetItemIds;
        public bool? includeOslcLinks;
        public bool? includeReasons;
        public bool? excludeChanges;
    }
}
