using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// An item query of IScmRichClientRestService.postRunQuery: the items of resultType (e.g.
    /// "com.ibm.team.scm.Baseline", "com.ibm.team.scm.Workspace") that meet every criterion, at
    /// most maxResultSize of them (0: no limit). A criterion is "Key:" followed by its fields,
    /// separated by "\n", e.g. "Name:partial ignorecase\nrel".
    /// </summary>
    public class ParmsRunQuery : IParameterWrapper
    {
        public String[] criteria;
        public String resultType;
        public int maxResultSize;
    }
}
