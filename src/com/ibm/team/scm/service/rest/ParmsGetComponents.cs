using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getComponents: the components of an owner.
    /// </summary>
    public class ParmsGetComponents : IParameterWrapper
    {
        public String ownerItemId;
    }
}
