/*
 * Declares a modelled REST service for user administration in which every call takes a progress
 * monitor. It creates contributors singly or in bulk, archives users, lists and looks up
 * contributors, reads user-registry information, sets and resets passwords, triggers user
 * synchronization, sends a test email, and queries or removes admin access.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.core.operationrunner;
  
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using System.Xml.Schema;
 
using com.ibm.team.repository.service.@internal.dto;
 

namespace com.ibm.team.repository.service.rest.admin {
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.IAdminRestService")]
	public interface IAdminRestService : ITeamModelledRestService
	{
		CreateContributorResultDTO postContributor(ParmsPostContributor contribParms, IProgressMonitor monitor);

		void postRemoveAdminRoles(IProgressMonitor monitor);

		string getAllowAdminAccess(IProgressMonitor monitor);

		string postMultipleNewContributors(ParmsPostMultipleContributors parms, IProgressMonitor monitor);

		string postArchiveUser(ParmsPostArchiveUser parms, IProgressMonitor monitor);

		/// <summary>
		/// This listing returns a single ResultSetDTO, not an array of contributors.
		/// </summary>
		ResultSetDTO getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

		UserRegistryInfoDTO getUserRegistryInfo(IProgressMonitor monitor);

		ContributorDTO getContributorByUUID(ParmsUUID contributorId, IProgressMonitor monitor);

		void postUserPassword(ParmsPostUserPassword userPasswordParms, IProgressMonitor monitor);

		void postPerformUserSynchronization(IProgressMonitor monitor);

		void postResetPassword(ParmsResetPassword parms, IProgressMonitor monitor);

		void postSendTestEmail(ParmsEmailAddress parms, IProgressMonitor monitor);

	}


 }
