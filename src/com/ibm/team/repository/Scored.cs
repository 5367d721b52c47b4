/*
 * Pairs an item handle with a 64-bit score; TextQueryPage carries arrays of these entries.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class Scored : Value
    {
        [DataMemberAttribute(Name="handle", Order=1)]
        public Item Handle { get; set; }
        [DataMemberAttribute(Name="score", Order=2)]
        public long Score { get; set; }
    }

}
