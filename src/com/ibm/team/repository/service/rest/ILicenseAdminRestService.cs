/*
 * Declares a modelled REST service for license administration in which every method takes a
 * progress monitor. Its calls cover reading license state (license info, used licenses, default
 * and database-persisted license ids, agreement text), assigning and unassigning licenses per user
 * pair or in bulk, reassigning, and managing leases, trials and stored licenses. Only the
 * interface is declared here, so callers reach it through a proxy object.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.core.operationrunner;
  
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using System.Xml.Schema;
 
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.service.rest.admin;
 


namespace com.ibm.team.repository.service.rest {
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.ILicenseAdminRestService")]
	public interface ILicenseAdminRestService : ITeamModelledRestService
	{
		LicensesInfo2DTO getLicenseInfo(IProgressMonitor monitor);

		LicensesInfo2DTO getLicenseInfoWithDefaults(IProgressMonitor monitor);

		void postAssignLicense(ParamUserLicensePair pair, IProgressMonitor monitor);

		string postAssignLicenseMultiple(ParamUserLicenseMultiple data, IProgressMonitor monitor);

		void postUnassignLicense(ParamUserLicensePair pair, IProgressMonitor monitor);

		ContributorLicenseTypeDTO [] getAssignedLicenses(ParamUserId param, IProgressMonitor monitor);

		ContributorLicenseTypeDTO [] getRecommendedLicenses(ParamUserId param, IProgressMonitor monitor);

		/// <summary>
		/// postLicenseInfo is the one post call here that returns a LicensesInfo2DTO, the same type
		/// that getLicenseInfo and getLicenseInfoWithDefaults return.
		/// </summary>
		LicensesInfo2DTO postLicenseInfo(ParmsPostLicenseInfo parms, IProgressMonitor monitor);

		UsedLicenseInfoDTO getUsedLicenseInfo(IProgressMonitor monitor);

		void postTerminateLease(ParmsPostTerminateLease param, IProgressMonitor monitor);

		string [] getDefaultLicenseIds(IProgressMonitor monitor);

		void postDeleteLicense(ParamLicenseId param, IProgressMonitor monitor);

		ContributorLicenseTypeDTO getContributorLicenseType(ParamLicenseId param, IProgressMonitor monitor);

		void postActivateTrial(ParamLicenseId param, IProgressMonitor monitor);

		void postTestLicenseAssignments(ParamLicenseAssignments param, IProgressMonitor monitor);

		/// <summary>
		/// Unlike postTerminateLease, this call takes no parameter object, only the monitor.
		/// </summary>
		void postTerminateLeases(IProgressMonitor monitor);

		string postReassignLicenses(ParamReassignLicenses args, IProgressMonitor monitor);

		string getLicenseAgreement(ParamLicenseId param, IProgressMonitor monitor);

		string [] getDBPersistedLicenseIDs(IProgressMonitor monitor);

	}


 }
