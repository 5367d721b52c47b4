/*
 * Describes one link attached to a change set (see ChangeSetSyncDTO.OslcLinks). It carries the
 * link type, local and resolved descriptions, an icon URI, source and target repository ids and
 * URLs, a target content type, extra info and a target URI. Every member is a plain string with no
 * parsing or validation, so URIs are not checked as well formed.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class OslcLinkDTO : com.ibm.team.repository.dtos.Value
    {

        [DataMember(Name = "linkTypeId", Order = 1)]
        public string LinkTypeId { get; set; }

        [DataMember(Name = "localDescription", Order = 2)]
        public string LocalDescription { get; set; }

        /// <summary>
        /// The repository pair here and the target repository pair below are set independently, and
        /// nothing in this class requires them to match.
        /// </summary>
        [DataMember(Name = "repositoryId", Order = 3)]
        public string RepositoryId { get; set; }

        [DataMember(Name = "repositoryUrl", Order = 4)]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "resolvedDescription", Order = 5)]
        public string ResolvedDescription { get; set; }

        [DataMember(Name = "resolvedIconUri", Order = 6)]
        public string ResolvedIconUri { get; set; }

        [DataMember(Name = "targetExtraInfo", Order = 7)]
        public string TargetExtraInfo { get; set; }

        [DataMember(Name = "targetContentType", Order = 8)]
        public string TargetContentType { get; set; }

        [DataMember(Name = "targetRepositoryId", Order = 9)]
        public string TargetRepositoryId { get; set; }

        [DataMember(Name = "targetRepositoryUrl", Order = 10)]
        public string TargetRepositoryUrl { get; set; }

        [DataMember(Name = "targetUri", Order = 11)]
        public string TargetUri { get; set; }
    }
}
