using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// The resource links whose compact renderings are asked for, one <c>uri</c> pair each.
    /// </summary>
    public class ParamsGetCompactRenderingRepresentrations : IParameterWrapper
    {
        public string[] uri;
    }
}
