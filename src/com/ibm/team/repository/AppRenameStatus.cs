/*
 * Declares a repository data contract with no members of its own.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class AppRenameStatus : com.ibm.team.repository.dtos.Value
    {
    }
}
