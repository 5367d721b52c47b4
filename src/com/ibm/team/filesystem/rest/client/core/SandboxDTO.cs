using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;


namespace com.ibm.team.filesystem.rest.client.core
{

/// <summary>
/// Remote object that provides state of sandbox.
/// <p>
/// <b>This class is NOT supposed to be instantiated or sub-classed by client code!</b>
/// </p>
/// </summary>
/// <created>June 9, 2008</created>
[DataContract(Namespace="com.ibm.team.filesystem.rest.client.core")]
public class SandboxDTO : Value 
{
    [DataMember(Name="allShares", Order=1)]
    public ShareDTO[] AllShares { get; set; }

    /// <summary>
    /// Nullable so that an absent value stays distinct from false.
    /// </summary>
    [DataMember(Name="caseSensitive", Order=2)]
    public System.Nullable<bool> CaseSensitive { get; set; }

    [DataMember(Name="corrupted", Order=3)]
    public System.Nullable<bool> Corrupted { get; set; }

    [DataMember(Name="sandboxListening", Order=4)]
    public System.Nullable<bool> SandboxListening { get; set; }

    /// <summary>
    /// Sandbox root on disk; shares carry their own SandboxPath values as well.
    /// </summary>
    [DataMember(Name="sandboxPath", Order=5)]
    public string SandboxPath { get; set; }
}
}
