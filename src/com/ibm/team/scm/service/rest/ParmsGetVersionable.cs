using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getVersionable: a versionable of a component in a workspace,
    /// by object id (type/item, or type/item/state).
    /// </summary>
    public class ParmsGetVersionable : IParameterWrapper
    {
        public String workspaceItemId;
        public String componentItemId;
        public String oid;
    }
}
