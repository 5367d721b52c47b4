using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names a license type. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParamLicenseId : IParameterWrapper
    {
    }
}
