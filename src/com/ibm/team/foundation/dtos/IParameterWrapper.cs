namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// Marks the class that carries the arguments of a REST service call. The transport sends its
    /// public fields and properties as name=value pairs: in the query string of a GET, in the
    /// form body of a POST.
    /// </summary>
    public interface IParameterWrapper
    {
    }
}
