/*
 * An empty contract class deriving from Value, which most of the rest DTOs here extend; it adds no
 * members.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository {
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class Virtual : Value {
    }
}
