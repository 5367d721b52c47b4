/*
 * Bundles server details for serialization: a user server string, the authenticated contributor,
 * the repository root, package descriptions, a public URI root and the server state.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerDescription : Value
    {
        [DataMemberAttribute(Name="userServer", Order=1)]
        public string UserServer { get; set; }
        [DataMemberAttribute(Name="authenticatedContributor", Order=2)]
        public Contributor AuthenticatedContributor { get; set; }
        [DataMemberAttribute(Name="repositoryRoot", Order=3)]
        public RepositoryRoot RepositoryRoot { get; set; }
        /// <summary>
        /// Null when the element is absent; each entry pairs a package version with its nsURI and
        /// javaURI.
        /// </summary>
        [DataMemberAttribute(Name="packageDescriptions", Order=4)]
        public PackageDescription[] PackageDescriptions { get; set; }
        [DataMemberAttribute(Name="publicUriRoot", Order=5)]
        public string PublicUriRoot { get; set; }
        /// <summary>
        /// Nests a ServerStateDTO, so the state id and the last change message arrive together with
        /// the rest of the description.
        /// </summary>
        [DataMemberAttribute(Name="serverState", Order=6)]
        public ServerStateDTO ServerState { get; set; }
    }
}
