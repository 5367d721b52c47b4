/*
 * Describes a user as an Auditable record with email address, user id, name and archived flag,
 * plus a handle to a separate ContributorDetails record.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class Contributor : Auditable, IContributorHandle
    {
        [DataMember(Name="emailAddress", Order=1)]    
        public string EmailAddress { get; set; }
        [DataMember(Name="userId", Order=2)]    
        public string UserId { get; set; }
        [DataMember(Name="name", Order=3)]    
        public string Name { get; set; }
        /// <summary>
        /// Only a handle; the photo lives on ContributorDetails.
        /// </summary>
        [DataMember(Name="details", Order=4)]
        public IContributorDetailsHandle Details { get; set; }
        [DataMember(Name="archived", Order=5)]    
        public bool Archived { get; set; }
    }
}
