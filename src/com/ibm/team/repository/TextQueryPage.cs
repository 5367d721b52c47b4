/*
 * QueryPage subtype that adds an array of Scored entries, each an item handle with a long score.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class TextQueryPage : QueryPage
    {
        [DataMemberAttribute(Name="scoredHandles", Order=1)]
        public Scored[] ScoredHandles { get; set; }
    }

}
