using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// DTO containing a JSON string
    /// </summary>
    public class ParamsServiceNames : IParameterWrapper
    {
        /// <summary>
        /// Service names carried as a single JSON string.
        /// </summary>
        public String jsonString;
    }
}
