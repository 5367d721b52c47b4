using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getWorkspaceFindVersionablesByNamePattern: the
    /// versionables of the given components of a context whose name matches a pattern, at most
    /// maxResult of them.
    /// </summary>
    public class ParmsGetWorkspaceFindVersionablesByNamePattern : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String[] componentItemIds;
        public String namePattern;
        public bool? isNamePatternCaseSensitive;
        public int? maxResult;
    }
}
