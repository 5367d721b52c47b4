using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{
/// <summary>
/// Remote object that provides state of a particular exception was thrown by a service.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class ExceptionDTO : Value 
{
    /// <summary>
    /// Cause nests another exception, forming a chain that ends where Cause is null.
    /// </summary>
    [DataMember(Name="cause", Order=1)]
    public ExceptionDTO Cause { get; set; }

    [DataMember(Name="message", Order=2)]
    public string Message { get; set; }

    /// <summary>
    /// Frames in the order the server sent them; may be null.
    /// </summary>
    [DataMember(Name="stackTrace", Order=3)]
    public StackTraceElementDTO[] StackTrace { get; set; }
}
}
