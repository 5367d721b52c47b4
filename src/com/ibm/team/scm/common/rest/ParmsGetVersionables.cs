using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getVersionables: the versionables at the given
    /// paths of a component, in a workspace, stream, baseline or snapshot.
    /// </summary>
    public class ParmsGetVersionables : IParameterWrapper
    {
        public String contextItemNamespace;
        public String contextItemType;
        public String contextItemId;
        public String componentItemId;
        public String[] paths;
    }
}
