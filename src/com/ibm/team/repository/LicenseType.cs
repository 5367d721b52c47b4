/*
 * Serializable license-type item carrying a used count, an id and an array of purchases; it shares
 * ILicenseTypeHandle with LicenseTypeHandle.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class LicenseType : SimpleItem, ILicenseTypeHandle
    {
        [DataMemberAttribute(Name="used", Order=1)]
        public int Used { get; set; }
        [DataMemberAttribute(Name="id", Order=2)]
        public string Id { get; set; }
        [DataMemberAttribute(Name="purchases", Order=3)]
        public LicensePurchase[] Purchases { get; set; }
    }

}
