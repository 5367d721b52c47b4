using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// The license assignments to test on the server. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParamLicenseAssignments : IParameterWrapper
    {
    }
}
