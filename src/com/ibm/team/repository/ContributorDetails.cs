/*
 * Contributor data kept apart from Contributor and reached through its Details handle; holds a
 * Content photo.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    [DataContract(Namespace="com.ibm.team.repository")]
    public class ContributorDetails : Auditable, IContributorDetailsHandle
    {
        [DataMember(Name="photo", Order=1)]
        public Content Photo { get; set; }
    }
}
