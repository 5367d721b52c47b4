using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest;

namespace com.ibm.team.workitem.client.internalimpl
{
    /// <summary>
    /// Client of the query editor service: the attributes a query of a project area can use.
    /// </summary>
    public class QueryEditorClient
    {
        private static readonly QueryEditorClient instance = new QueryEditorClient();
        private QueryEditorClient() { }

        public static QueryEditorClient DefaultInstance
        {
            get { return instance; }
        }

        private static IQueryEditorRestService GetService(ITeamRepository repository)
        {
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return manager.GetModeledRestServiceInterface<IQueryEditorRestService>();
        }

        /// <summary>
        /// The attribute tree of the project area: one child for each attribute, with its item an
        /// AttributeDTO.
        /// </summary>
        public TreeDTO GetAttributeTree(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            ParametersGetAttributeTree parms = new ParametersGetAttributeTree();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.includeChildren = true;
            return GetService(projectArea.Parent).getAttributeTree(parms, monitor);
        }
    }
}
