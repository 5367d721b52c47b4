/*
 * Reports one uploaded license file: its file name, key type and agreement as strings, and its
 * policy as a LicenseTypeDTO. MultiLicenseUploadResultDTO gathers these into an array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto { 
  [DataContract(Namespace="http://repository_DTO/dto.ecore")]
  public class LicenseUploadResultDTO : global::com.ibm.team.repository.dtos.Value {
    [DataMember(Name="fileName", Order=1)]
    public string FileName {
      get;
      set;
    }
    [DataMember(Name="keyType", Order=2)]
    public string KeyType {
      get;
      set;
    }
    [DataMember(Name="policy", Order=3)]
    public global::com.ibm.team.repository.LicenseTypeDTO Policy {
      get;
      set;
    }
    [DataMember(Name="agreement", Order=4)]
    public string Agreement {
      get;
      set;
    }
  }
}
