using System;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Search criteria of an item query: each kind of criteria gives its own criterion strings for
    /// ParmsRunQuery.criteria.
    /// </summary>
    public abstract class AbstractSearchCriteria
    {
        /// <summary>
        /// The criteria as the item query takes them: "Key:" followed by the fields, separated by
        /// "\n".
        /// </summary>
        public abstract String[] GetCriteriaString();
    }
}
