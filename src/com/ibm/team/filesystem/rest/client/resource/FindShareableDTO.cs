/*
 * Wraps one array of ShareableDTO under shareables; FindShareablesDTO holds an array of these, one
 * per result.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class FindShareableDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="shareables", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] Shareables { get; set; }
    }
}
