using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getVersionableChildren: the entries of a folder of
    /// a component in a context.
    /// </summary>
    public class ParmsGetVersionableChildren : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public String versionableItemNamespace;
        public String versionableItemType;
        public String versionableItemId;
    }
}
