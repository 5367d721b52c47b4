/*
 * Auditable root record holding a name, a mode, a reset-required flag and license state stored as
 * Content; it shares IRepositoryRootHandle with RepositoryRootHandle.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class RepositoryRoot : Auditable, IRepositoryRootHandle
    {
        [DataMemberAttribute(Name="name", Order=1)]
        public string Name { get; set; }
        [DataMemberAttribute(Name="mode", Order=2)]
        public RepositoryMode Mode { get; set; }
        [DataMemberAttribute(Name="resetRequired", Order=3)]
        public bool ResetRequired { get; set; }
        [DataMemberAttribute(Name="licenseState", Order=4)]
        public Content LicenseState { get; set; }
    }

}
