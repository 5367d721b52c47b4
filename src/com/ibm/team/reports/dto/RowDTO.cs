/*
 * One row of typed cells; each element may be any ValueDTO subtype, such as IntegerValueDTO or
 * NullValueDTO.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class RowDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="values", Order=1)]    
        public ValueDTO[] Values { get; set; }
    }
}
