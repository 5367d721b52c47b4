using System.Linq;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.workitem.rest
{
    /// <summary>
    /// Allows saving queries returned from the query editor, instead of building them from scratch
    /// in a client. Also includes support for getting an editable query.
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.common.internal.rest.IQueryEditorRestService")]
    public interface IQueryEditorRestService : ITeamModelledRestService
    {
        /// <summary>
        /// Gets the attribute tree the query editor uses to build query conditions.
        /// </summary>
        TreeDTO getAttributeTree(ParametersGetAttributeTree parameters, IProgressMonitor monitor);

        /// <summary>
        /// Gets presentation data for the editor; the parameters pick which data comes back.
        /// </summary>
        PresentationDTO getPresentation(ParametersGetPresentation parameters, IProgressMonitor monitor);

        /// <summary>
        /// Reports whether the save succeeded or not, and why.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        OperationReportDTO postSaveQuery(ParametersSaveQuery parameters, IProgressMonitor monitor);

        /// <summary>
        /// See the description in IQueryRestService for getQuery, the behavior is the same.
        /// </summary>
        EditableQueryDTO getEditableQuery(ParametersGetEditableQuery parameters, IProgressMonitor monitor);
    }
}
