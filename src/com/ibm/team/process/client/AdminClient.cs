/*
 * Fetches one contributor by item id from a repository's modeled admin REST service and copies its
 * name, email and archived flag into a new ContributorWorkingCopy. The instance is created lazily
 * and shared through DefaultInstance.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.rest.admin;
using com.ibm.team.repository.service.@internal.dto;

namespace com.ibm.team.process.client
{    

    public class AdminClient
    {        

        private static AdminClient instance;
        private static object lockClass = new object();

        public static AdminClient DefaultInstance
        {
            get
            {
                // Creation and return both happen under the lock, so threads racing on the first
                // call still see one instance.
                lock (lockClass)
                {
                    if (instance == null)
                        instance = new AdminClient();
                    return instance;
                }
            }
        }

        public ContributorWorkingCopy GetContributorByUUID(ITeamRepository repository, string itemId, IProgressMonitor monitor)
        {
            // The monitor is given 120 units: 10 are reported here, 80 go to the REST call's
            // sub-monitor, and 10 are reported in the finally block. Done then closes out the
            // remaining 20.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 120);
            try
            {
                monitor.Worked(10);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IAdminRestService adminRestInterface = serviceInterfaceManager.GetModeledRestServiceInterface<IAdminRestService>();
                
                ParmsUUID parms = new ParmsUUID();
                parms.uuid = itemId;
                ContributorDTO c = adminRestInterface.getContributorByUUID(parms, new SubProgressMonitor(monitor, 80));

                // The item id and repository come from the arguments. Only three fields are taken
                // from the returned DTO.
                return new ContributorWorkingCopy(itemId, repository) { Archived = c.Archived, EmailAddress = c.EmailAddress, Name = c.Name };
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

    }
}
