using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getVersionablePermissions: the read permissions of
    /// versionables of a component. The three versionable arrays go together by index.
    /// </summary>
    public class ParmsGetVersionablePermissions : IParameterWrapper
    {
        public String componentId;
        public String[] versionableItemId;
        public String[] versionableItemType;
        public String[] versionableItemTypeNamespace;
    }
}
