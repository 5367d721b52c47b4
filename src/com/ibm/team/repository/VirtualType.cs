/*
 * Member-less subtype of Type, marked as a data contract in the repository namespace.
 */
namespace com.ibm.team.repository
{
    using System;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class VirtualType : Type
    {
    }

}
