using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// The license reassignments to make on the server. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParamReassignLicenses : IParameterWrapper
    {
    }
}
