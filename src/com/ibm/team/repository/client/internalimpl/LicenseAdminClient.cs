/*
 * Wraps three license-admin REST calls for one repository: reading license information, reading
 * the licenses assigned to the current user, and terminating leases. Each method gets the
 * ILicenseAdminRestService for that repository through the shared RepositoryRestServiceProxy
 * default instance. Each method splits a 10-unit progress budget, spending 1 unit before the
 * remote request and 1 in finally.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.client.internalimpl.jazzhub;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using System.Resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl
{
    internal class LicenseAdminClient
    {
        public LicensesInfo2DTO GetLicenseInfo(ITeamRepository repository, IProgressMonitor monitor)
        {
            // BeginWork replaces monitor with the one to report on; on success the 10 units are
            // spent as 1 + 8 + 1.
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.FETCHING_LICENSES, 10);
            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                ILicenseAdminRestService licenseRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // The sub-monitor lets the REST call report against 8 of the 10 units.
                return licenseRestService.getLicenseInfo(new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                // an exception might have occurred so worked may be short
                monitor.Worked(1);

                // Done runs even when the REST call throws, so the monitor is closed on every path
                // while the exception still reaches the caller.
                monitor.Done();
            }
        }

        public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.FETCHING_ASSIGNED_LICENSES, 10);
            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                ILicenseAdminRestService licenseRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // The user id sent to the server is that of the contributor currently logged in to
                // this repository, so the result describes that user's licenses.
                Contributor contributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                ParamUserId paramUserId = new ParamUserId();
                paramUserId.userId = contributor.UserId;
                return licenseRestService.getAssignedLicenses(paramUserId ,new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                // an exception might have occurred so worked may be short
                monitor.Worked(1);

                monitor.Done();
            }
        }

        public void TerminateLeases(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.TERMINATING_LEASE, 10);

            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                ILicenseAdminRestService licenseRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // Unlike the two fetch methods, this passes the parent monitor itself rather than
                // an 8-unit sub-monitor.
                licenseRestService.postTerminateLeases(monitor);
            }
            catch
                (Exception ex)
            {
                // Any failure is only traced at Error level and not rethrown, so callers cannot
                // tell whether the leases were terminated.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex);
            }
            finally
            {
                // an exception might have occurred so worked may be short
                monitor.Worked(1);

                monitor.Done();
            }
        }
    }
}
