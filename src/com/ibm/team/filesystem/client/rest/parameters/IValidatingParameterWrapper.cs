using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A parameter wrapper of the local filesystem service; the service checks its values before
    /// it runs the call.
    /// </summary>
    public interface IValidatingParameterWrapper : IParameterWrapper
    {
    }
}
