using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getNewWorkspaceConfigurationData: the configuration
    /// a new workspace gets from the given stream.
    /// </summary>
    public class ParmsNewWorkspaceConfigurationData : IParameterWrapper
    {
        public String streamItemId;
    }
}
