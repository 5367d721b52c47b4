/*
 * Describes an overlap: a component item id, a root and a workspace item id, the overlapping roots
 * and shares, and a repository id and URL. ShareResultDTO carries an array of these under
 * shareOverlaps.
 */
namespace com.ibm.team.filesystem.rest.client.share
{
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="com.ibm.team.filesystem.rest.client.share")]
    public class ShareOverlapDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name="componentItemId", Order=1)]
        public string ComponentItemId { get; set; }
        [DataMember(Name="overlappingRoots", Order=2)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO[] OverlappingRoots { get; set; }
        [DataMember(Name="overlappingShares", Order=3)]
        public com.ibm.team.filesystem.rest.client.core.ShareDTO[] OverlappingShares { get; set; }
        [DataMember(Name="repositoryId", Order=4)]
        public string RepositoryId { get; set; }
        /// <summary>
        /// RepositoryURL keeps its upper-case suffix, and it serializes as repositoryURL exactly as
        /// written in the attribute.
        /// </summary>
        [DataMember(Name="repositoryURL", Order=5)]
        public string RepositoryURL { get; set; }
        /// <summary>
        /// Root is a single ShareableDTO kept apart from the overlappingRoots array; the two are
        /// separate members.
        /// </summary>
        [DataMember(Name="root", Order=6)]
        public com.ibm.team.filesystem.rest.client.core.ShareableDTO Root { get; set; }
        [DataMember(Name="workspaceItemId", Order=7)]
        public string WorkspaceItemId { get; set; }
    }
}
