/*
 * Adds no members; it is the element type of LogicalOperatorDTO.Operands.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class FilterDTO : com.ibm.team.repository.dtos.Value
    {
    }
}
