/*
 * Combines a ConfigurationDescriptorDTO with an array of sandbox strings and an array of root
 * ShareableDTO values, under a different data-contract namespace than the resource types.
 * ShareResultDTO lists these under multipleSandboxShares.
 */
namespace com.ibm.team.filesystem.rest.client.share
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.share")]
    public class MultipleSandboxShareDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="configuration", Order=1)]
        public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO Configuration { get; set; }
        [DataMember(Name="sandboxes", Order=2)]
        public string[] Sandboxes { get; set; }
        [DataMember(Name="roots", Order=3)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] Roots { get; set; }
    }
}
