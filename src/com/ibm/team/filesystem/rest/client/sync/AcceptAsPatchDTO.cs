/*
 * Wraps a string array of pending patch ids under pendingPatchIds; the array is null when the
 * member is absent.
 */
namespace com.ibm.team.filesystem.rest.client.sync
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
    public class AcceptAsPatchDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="pendingPatchIds", Order=1)]
        public string[] PendingPatchIds { get; set; }
    }
}
