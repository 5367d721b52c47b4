using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// A user and a license type to assign or unassign. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParamUserLicensePair : IParameterWrapper
    {
    }
}
