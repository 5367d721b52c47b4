using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// The contributors to create at once. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsPostMultipleContributors : IParameterWrapper
    {
    }
}
