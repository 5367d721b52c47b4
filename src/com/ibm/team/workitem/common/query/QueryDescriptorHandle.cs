namespace com.ibm.team.workitem.common.query {
using com.ibm.team.process.common;



/// <summary>
/// Pairs a query's item id with the project area working copy it is processed against.
/// </summary>
public class QueryDescriptorHandle {
	/**
	 * The item ID of the query itself for logging.
	 */
	private readonly string queryItemId;
	/**
	 * The project the query belongs to. This is actually a working copy so that
	 * we will be processing the latest changes the user made in the query editor.
	 */
	private readonly ProjectAreaWorkingCopy projectArea;
	
	/// <summary>
	/// Both values are stored as given. Neither is checked for null.
	/// </summary>
	public QueryDescriptorHandle(string queryItemId, ProjectAreaWorkingCopy projectArea) {
		this.queryItemId = queryItemId;
		this.projectArea = projectArea;
	}

	/**
	 * @return The query item id
	 */
	public string ItemId {
		get {
			return queryItemId;
		}
	}

	/**
	 * @return The owning project area
	 */
	public ProjectAreaWorkingCopy ProjectArea {
		get {
			return projectArea;
		}
	}
}
}
