namespace com.ibm.team.repository.common.transport
{
    /// <summary>
    /// Marks a modelled REST service interface: one whose methods the transport turns into
    /// requests to the service named by its RestServiceName attribute, e.g. getServerInfo into
    /// GET service/&lt;name&gt;/serverInfo.
    /// </summary>
    public interface ITeamModelledRestService
    {
    }
}
