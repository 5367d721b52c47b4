using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{

/// <summary>
/// Remote object that provides state of a particular stack trace element for an Exception.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class StackTraceElementDTO : Value 
{
    [DataMember(Name="className", Order=1)]
    public string ClassName { get; set; }

    [DataMember(Name="fileName", Order=2)]
    public string FileName { get; set; }

    /// <summary>
    /// Numbering follows the server's own stack trace element.
    /// </summary>
    [DataMember(Name="lineNumber", Order=3)]
    public int LineNumber { get; set; }

    [DataMember(Name="methodName", Order=4)]
    public string MethodName { get; set; }
}
}
