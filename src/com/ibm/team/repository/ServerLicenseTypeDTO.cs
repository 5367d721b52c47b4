/*
 * Adds maximum and used contributor counts to LicenseTypeDTO; base members serialize first, so
 * Order restarts at 1 here.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class ServerLicenseTypeDTO : LicenseTypeDTO
    {
        [DataMemberAttribute(Name="maxContributors", Order=1)]
        public int MaxContributors { get; set; }
        [DataMemberAttribute(Name="usedContributors", Order=2)]
        public int UsedContributors { get; set; }
    }

}
