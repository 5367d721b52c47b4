/*
 * Describes an external license service provider: identifying strings, the service implementation
 * name, three capability flags and a token priority. The flags are independent bools, so a
 * provider may claim tokens, licenses, both or neither.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class ExternalLicenseServiceProviderDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="name", Order=1)]
    public string Name {
      get;
      set;
    }
    [DataMember(Name="description", Order=2)]
    public string Description {
      get;
      set;
    }
    [DataMember(Name="id", Order=3)]
    public string Id {
      get;
      set;
    }
    [DataMember(Name="type", Order=4)]
    public string Type {
      get;
      set;
    }
    [DataMember(Name="serviceImpl", Order=5)]
    public string ServiceImpl {
      get;
      set;
    }
    [DataMember(Name="hasProps", Order=6)]
    public bool HasProps {
      get;
      set;
    }
    [DataMember(Name="providesTokens", Order=7)]
    public bool ProvidesTokens {
      get;
      set;
    }
    [DataMember(Name="providesLicenses", Order=8)]
    public bool ProvidesLicenses {
      get;
      set;
    }
    /// <summary>
    /// TokenPriority is a plain int with no range or ordering enforced here; any comparison of
    /// priorities between providers happens in the code that reads these objects.
    /// </summary>
    [DataMember(Name="tokenPriority", Order=9)]
    public int TokenPriority {
      get;
      set;
    }
  }
}
