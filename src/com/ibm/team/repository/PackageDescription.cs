/*
 * Describes a model package by its version, namespace URI and Java URI; each is a string that
 * stays null when absent.
 */
namespace com.ibm.team.repository
{
    using System;
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class PackageDescription : Value
    {
        [DataMemberAttribute(Name="version", Order=1)]
        public string Version { get; set; }
        [DataMemberAttribute(Name="nsURI", Order=2)]
        public string NsURI { get; set; }
        [DataMemberAttribute(Name="javaURI", Order=3)]
        public string JavaURI { get; set; }
    }

}
