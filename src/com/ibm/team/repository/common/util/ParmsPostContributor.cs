using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// The contributor data posted to the contributor service. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsPostContributor : IParameterWrapper
    {
    }
}
