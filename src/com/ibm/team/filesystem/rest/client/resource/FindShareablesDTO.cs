/*
 * Wraps an array of FindShareableDTO under results, giving a list of lists of ShareableDTO values.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class FindShareablesDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="results", Order=1)]
        public FindShareableDTO[] Results { get; set; }
    }
}
