using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// The license information posted to the server. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsPostLicenseInfo : IParameterWrapper
    {
    }
}
