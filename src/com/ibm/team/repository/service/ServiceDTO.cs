/*
 * Describes one registered service: its interface name, visibility, implementation class name and
 * alias, all as strings.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ServiceDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="interfaceName", Order=1)]
    public string InterfaceName {
      get;
      set;
    }
    /// <summary>
    /// The wire name is "visibililty" exactly as written here, and contract names match literally,
    /// so changing either this name or the property's spelling on its own breaks exchange with
    /// existing peers.
    /// </summary>
    [DataMember(Name="visibililty", Order=2)]
    public string Visibililty {
      get;
      set;
    }
    [DataMember(Name="implementationClassName", Order=3)]
    public string ImplementationClassName {
      get;
      set;
    }
    [DataMember(Name="aliasName", Order=4)]
    public string AliasName {
      get;
      set;
    }
  }
}
