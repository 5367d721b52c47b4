using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// A user's new password. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsPostUserPassword : IParameterWrapper
    {
    }
}
