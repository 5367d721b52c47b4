using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.postPutWorkspace: changes to the components of a workspace in
    /// the given state; each entry of components is one JSON command (cmd addComponent or
    /// removeComponent, componentItemId or name, and an optional seed).
    /// </summary>
    public class ParmsPutWorkspace : IParameterWrapper
    {
        public String repositoryUrl;
        public String itemId;
        public String stateId;
        public String[] components;
    }
}
