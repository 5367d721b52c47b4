/*
 * Extends LicensesInfoDTO with a floating setup status, floating license types and operation check
 * results for data-contract serialization.
 */
namespace com.ibm.team.repository
{
    using System.Runtime.Serialization;
    using com.ibm.team.repository.dtos;
    
    
    [DataContractAttribute(Namespace="com.ibm.team.repository")]
    public class LicensesInfo2DTO : LicensesInfoDTO
    {
        /// <summary>
        /// Order restarts at 1 because the serializer writes every LicensesInfoDTO member before
        /// these derived ones.
        /// </summary>
        [DataMemberAttribute(Name="floatingSetupStatus", Order=1)]
        public FloatingSetupStatusDTO FloatingSetupStatus { get; set; }
        [DataMemberAttribute(Name="floatingLicenseTypes", Order=2)]
        public ContributorLicenseTypeDTO[] FloatingLicenseTypes { get; set; }
        [DataMemberAttribute(Name="operationCheckResults", Order=3)]
        public LicenseOperationCheckDTO[] OperationCheckResults { get; set; }
    }

}
