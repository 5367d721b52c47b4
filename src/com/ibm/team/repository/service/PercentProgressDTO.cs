/*
 * Reports progress as an int percentage plus a ProgressState. No range is enforced, so values
 * below 0 or above 100 pass through unchanged.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http:///repository_DTO/dto.ecore")]
  public class PercentProgressDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="percentComplete", Order=1)]
    public int PercentComplete {
      get;
      set;
    }
    [DataMember(Name="state", Order=2)]
    public global::com.ibm.team.repository.service.@internal.dto.ProgressState State {
      get;
      set;
    }
  }
}
