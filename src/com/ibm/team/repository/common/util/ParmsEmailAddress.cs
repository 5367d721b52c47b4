using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names a user by e-mail address. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsEmailAddress : IParameterWrapper
    {
    }
}
