/*
 * Empty base of the typed value DTOs and element type of RowDTO.Values.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class ValueDTO : com.ibm.team.repository.dtos.Value
    {
    }
}
