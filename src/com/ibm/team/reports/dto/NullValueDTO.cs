/*
 * Adds no members; only its type tells it apart from ValueDTO.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.reports.dto
{
    [DataContract(Namespace="com.ibm.team.reports.dto")]
    public class NullValueDTO : ValueDTO
    {
    }
}
