/*
 * Describes a contributor as five strings: item id, user id, name, email address and photo.
 * ChangeSetDTO uses it both for the author and for the contributor who added the change set.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class ContributorDTO : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="itemId", Order=1)]
        public string ItemId
        {
            get;
            set;
        }

        [DataMember(Name="userId", Order=2)]
        public string UserId
        {
            get;
            set;
        }

        [DataMember(Name="name", Order=3)]
        public string Name
        {
            get;
            set;
        }

        [DataMember(Name="emailAddress", Order=4)]
        public string EmailAddress
        {
            get;
            set;
        }

        /// <summary>
        /// A plain string whose content is not checked or decoded here.
        /// </summary>
        [DataMember(Name="photo", Order=5)]
        public string Photo
        {
            get;
            set;
        }

    }

}
