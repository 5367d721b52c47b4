/*
 * Empty Value subtype; inside this namespace an unqualified Object names this class, while the
 * keyword object still means System.Object.
 */
namespace com.ibm.team.repository
{
    using System;
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class Object : Value
    {
    }

}
