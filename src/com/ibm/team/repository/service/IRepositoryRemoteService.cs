/*
 * Declares a COM-visible contract, pinned to a fixed GUID, for logging into a team repository with
 * progress reporting and for logging out of it again.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.admin;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.service
{
	[Guid("0F623219-ADE6-44a6-8A1A-7BEC42D16DBF")]
	[ComVisibleAttribute(true)]
	public interface IRepositoryRemoteService {
		void Login(ITeamRepository repository, IProgressMonitor monitor);

		void Logout(ITeamRepository repository);
	}
}
