namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



/// <summary>
/// Suggests a category from a work item's summary and its HTML content.
/// </summary>
public class ParmsGuessCategory : IParameterWrapper {
	/*
	 * The project area we operate against
	 */
	public string projectAreaItemId;
	/*
	 * The workItemItemId
	 */
	public string workItemId;
	/*
	 * The summary
	 */
	public string itemSummary;
	/*
	 * The html formatted description
	 */
	public string itemContent;
}
}
