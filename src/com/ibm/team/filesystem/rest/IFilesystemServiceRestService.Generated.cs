// IFilesystemServiceRestService.Generated.cs, AUTO-GENERATED ON 31-May-2016 10:48
namespace com.ibm.team.filesystem.rest
{

    using com.ibm.team.repository.common.transport;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.filesystem.rich.rest.dto;

    /// <summary>
    /// The attribute string, not the C# interface name or namespace, names this service, and the
    /// two differ here, so renaming the interface leaves the service name unchanged.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.common.internal.rest.IFilesystemRichClientRestService")]
    public interface IFilesystemRichClientRestService : ITeamModelledRestService
    {
#pragma warning disable 0618
        string[] getBlame(ParmsGetBlame parms, IProgressMonitor monitor);
        ContentStatusDTO[] getContentStatus(ParmsContentStatus parms, IProgressMonitor monitor);
#pragma warning restore 0618
    }

}
