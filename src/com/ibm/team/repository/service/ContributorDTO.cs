namespace com.ibm.team.repository.service.@internal.dto
{
    using System;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Its members are written after the inherited ItemId and StateId, starting again at Order 1.
    /// </summary>
    [DataContractAttribute(Namespace="http://repository_DTO/dto.ecore")]
    public class ContributorDTO : RepoItem
    {
        /// <summary>
        /// Plain bool, so a missing element reads back as false.
        /// </summary>
        [DataMemberAttribute(Name="archived", Order=1)]
        public bool Archived { get; set; }
        /// <summary>
        /// The email address of the contributor.
        /// </summary>
        [DataMemberAttribute(Name="emailAddress", Order=2)]
        public string EmailAddress { get; set; }
        /// <summary>
        /// The name of the contributor should match the name attribute of the profile vcard that belongs to this contributor.
        /// </summary>
        [DataMemberAttribute(Name="name", Order=3)]
        public string Name { get; set; }
        /// <summary>
        /// true if and only if an image of type "photo" or "logo" exists for this contributor
        /// </summary>
        [DataMemberAttribute(Name="photoExists", Order=4)]
        public bool PhotoExists { get; set; }
        /// <summary>
        /// The uri of the contributor.
        /// </summary>
        [DataMemberAttribute(Name="uri", Order=5)]
        public string Uri { get; set; }
        /// <summary>
        /// userid of the contributor
        /// </summary>
        [DataMemberAttribute(Name="userId", Order=6)]
        public string UserId { get; set; }
        /// <summary>
        /// List of predefined role names for the contributor.  Associates each container instance with a set of roles.
        /// </summary>
        [DataMemberAttribute(Name="roles", Order=7)]
        public string[] Roles { get; set; }
    }
}
