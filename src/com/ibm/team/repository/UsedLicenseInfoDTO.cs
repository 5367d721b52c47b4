/*
 * Reports a total used count, the active leases, and a separate counted-active-leases figure.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class UsedLicenseInfoDTO : Value
    {
        [DataMemberAttribute(Name="totalUsedCount", Order=1)]
        public int TotalUsedCount { get; set; }
        [DataMemberAttribute(Name="activeLeases", Order=2)]
        public LicenseLeaseDTO[] ActiveLeases { get; set; }
        /// <summary>
        /// Nothing here ties this count to ActiveLeases.Length, so the two are read independently.
        /// </summary>
        [DataMemberAttribute(Name="countedActiveLeases", Order=3)]
        public int CountedActiveLeases { get; set; }
    }

}
