/*
 * Holds the four inputs of a workspace query: the repository URL, the workspace id, and whether
 * components and flow targets are included. The constructor sets all four, and each stays settable
 * afterwards.
 */
namespace com.ibm.team.filesystem.client
{
public class QueryWorkspace
{
    public string RepositoryUrl
    {
	get;
	set;
    }

    public string WorkspaceId
    {
	get;
	set;
    }

    public bool IncludeComponents
    {
	get;
	set;
    }

    public bool IncludeFlowTargets
    {
	get;
	set;
    }

    public QueryWorkspace(string repositoryUrl, string workspaceId, bool includeComponents,
            bool includeFlowTargets)
    {
    		RepositoryUrl = repositoryUrl;
    		WorkspaceId = workspaceId;
    		IncludeComponents = includeComponents;
    		IncludeFlowTargets = includeFlowTargets;
    }
}
}
