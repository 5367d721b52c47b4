using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.postWorkspace: a new workspace, or a new stream owned by a
    /// process area (id and type).
    /// </summary>
    public class ParmsPostWorkspace : IParameterWrapper
    {
        public String repositoryUrl;
        public String name;
        public String description;
        public bool? isStream;
        public String processAreaId;
        public String processAreaType;
    }
}
