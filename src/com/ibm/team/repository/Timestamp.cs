/*
 * Member-less Value subtype; TimestampExtensionEntry still carries its value as a string.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class Timestamp : Value
    {
    }

}
