/*
 * Handle counterpart of ChangeEvent; both implement IChangeEventHandle, and it adds no members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ChangeEventHandle : SimpleItemHandle, IChangeEventHandle
    {
    }
}
