/*
 * Carries everything a query save needs: item and state IDs, name, description, JSON expression
 * and tags, team area and contributor associations, result and sort columns with sort directions,
 * and set arguments.
 */
namespace com.ibm.team.workitem.rest {
using com.ibm.team.foundation.dtos;



public class ParametersSaveQuery : IParameterWrapper {
	public string projectAreaItemId;
	public string queryType;
	public string itemId;
	public string stateId;
	public string name;
	public string description;
	public string jsonExpression;
	public string tags;
	public string[] teamAreaAssociations;
	public string[] contributorAssociations;
	public string[] resultColumns;
	public string[] sortColumns;
	public string[] sortDirections;
	public string[] setArguments;
}
}
