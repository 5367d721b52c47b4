/*
 * Names string identifiers for query attributes such as score, state group and ID;
 * TEAM_AREA_PROPERTY's value equals AttributeTypes.TEAM_AREA.
 */
namespace com.ibm.team.workitem.common.query {
public class SyntheticAttributeIdentifiers {
	public const string ALL = "all";
	public const string SCORE_PROPERTY = "score";
	public const string TEAM_AREA_PROPERTY = "teamArea";
	public const string STATE_GROUP_PROPERTY= "stateGroup";
	public const string ID = "id";
}
}
