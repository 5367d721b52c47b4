using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// DTO for passing a single interface name.
    /// </summary>
    public class ParamsSingleInterfaceName : IParameterWrapper
    {
        /// <summary>
        /// Name of the one interface sent as the request parameter.
        /// </summary>
        public String interfaceName;
    }
}
