/*
 * Four strings about a symlink, its target, type, location and sandbox location, serialized in
 * that order. It repeats the type member of SymlinkPropertiesDTO and adds three more strings.
 */
namespace com.ibm.team.filesystem.rest.client.resource
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.resource")]
    public class SymlinkWarningDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="target", Order=1)]
        public string Target { get; set; }
        [DataMember(Name="type", Order=2)]
        public string Type { get; set; }
        [DataMember(Name="location", Order=3)]
        public string Location { get; set; }
        [DataMember(Name="sandboxLocation", Order=4)]
        public string SandboxLocation { get; set; }
    }
}
