namespace com.ibm.team.scm.common.wrappers
{
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using WrapperData = com.ibm.team.foundation.core.wrappers.WrapperData;
using Value = com.ibm.team.repository.dtos.Value;

/// <summary>	
/// This class represents a Jazz Workspace or Stream.
/// It contains the Workspace object and an arbitrary describingDTO as well as the
/// ids and names needed to identify the workspace or stream.
/// </summary>
public class WorkspaceWrapper : Wrapper
{
	/// <summary>
	/// These values become WrapperData.TypeId, so changing them changes the type id handed to code
	/// that reads wrapper data.
	/// </summary>
	public const string TYPEID_WS = "workspace"; //$NON-NLS-1$
	public const string TYPEID_STREAM = "stream"; //$NON-NLS-1$

	public WorkspaceWrapper(string repositoryURL, string itemId, string name, Workspace workspace, Value describingDTO = null, bool isStream = false)
	{
		// The URL and item id must be non-empty. The name may be empty but not null.
		AssertNotNullOrEmpty("repositoryURL", repositoryURL); //$NON-NLS-1$
		AssertNotNullOrEmpty("itemId", itemId); //$NON-NLS-1$
		AssertNotNull("name", name); //$NON-NLS-1$
		this.repositoryURL = repositoryURL;
		this.itemId = itemId;
		this.name = name;
		this.workspace = workspace;
		this.describingDTO = describingDTO;
		this.isStream = isStream;
		// Every instance, including copies, reports SupportsFavorites as true.
		this.SupportsFavorites = true;
	}

	/// <summary>
	/// The copy shares the same Workspace and DTO references as the source wrapper.
	/// </summary>
	public WorkspaceWrapper(WorkspaceWrapper wrapper) : this(wrapper.repositoryURL, wrapper.itemId, wrapper.name, wrapper.workspace, wrapper.describingDTO, wrapper.isStream)
	{ }

	private readonly string repositoryURL;
	public override string RepositoryURL
	{
		get { return repositoryURL; }
	}

	private readonly string itemId;
	public string ItemId
	{
		get { return itemId; }
	}

	private readonly string name;
	public string Name
	{
		get { return name; }
	}

	private readonly bool isStream;
	/// <summary>
	/// Check whether it's a workspace wrapper for a stream
	/// </summary>
	/// <returns> true if it's a stream, false if it's a workspace </returns> 
	public bool IsStream
	{
		get { return isStream; }
	}

	private readonly Workspace workspace;
	/// <summary>
	/// Get underlying workspace DTO
	/// </summary>
	/// <returns> the Workspace DTO, or null if the WorkspaceWrapper contains a Stream </returns>
	public Workspace Workspace
	{
		get
		{
			return workspace;
		}
	}

	private readonly Value describingDTO;
	public Value DescribingDTO
	{
		get { return describingDTO; }
	}

	public override WrapperData GetWrapperData()
	{
		WrapperData wd = new WrapperData();
		wd.RepoURL = RepositoryURL;
		wd.Name = name;
		wd.ItemId = itemId;
		// The type id is derived from isStream alone, not from whether a Workspace object is
		// present.
		wd.TypeId = isStream ? TYPEID_STREAM : TYPEID_WS;
		return wd;
	}

}
}
