/*
 * Holds one page of contributor query results for data-contract serialization: a ContributorDTO
 * array, a total count, a start index and a token. It derives from Virtual rather than Value, and
 * nothing here ties TotalResults or StartIndex to the array length.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class ContributorQueryDTO : global::com.ibm.team.repository.Virtual {
    [DataMember(Name="contributors", Order=1)]
    public global::com.ibm.team.repository.service.@internal.dto.ContributorDTO[] Contributors {
      get;
      set;
    }
    [DataMember(Name="totalResults", Order=2)]
    public int TotalResults {
      get;
      set;
    }
    [DataMember(Name="startIndex", Order=3)]
    public int StartIndex {
      get;
      set;
    }
    [DataMember(Name="token", Order=4)]
    public string Token {
      get;
      set;
    }
  }
}
