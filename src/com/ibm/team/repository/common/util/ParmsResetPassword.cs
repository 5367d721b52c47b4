using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names the user whose password is reset. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsResetPassword : IParameterWrapper
    {
    }
}
