/*
 * Defines the string identifiers for work item attribute types, plus the list of types accepted
 * for custom attributes. Several constant names differ from their values (ITERATION is "interval",
 * LARGE_STRING is "string", LARGE_HTML is "html"), so matching must use the constants, not words
 * taken from the names.
 */
namespace com.ibm.team.workitem.common.query {
using System.Collections.Generic;

public class AttributeTypes {
	/**
	 * A string attribute limited to &lt;=255 characters
	 */
	public const string SMALL_STRING = "smallString";
	/**
	 * A string attribute limited to &lt;=1024 characters
	 */
	public const string MEDIUM_STRING = "mediumString";
	/**
	 * A string attribute not limited in character length
	 */
	public const string LARGE_STRING = "string";
	/**
	 * An HTML string attribute of &lt;=1024 characters
	 */
	public const string MEDIUM_HTML = "mediumHtml";
	public const string LARGE_HTML = "html";
	public const string TIMESTAMP = "timestamp";
	public const string PROJECT_AREA = "projectArea";
	public const string TEAM_AREA = "teamArea";
	public const string PROCESS_AREA = "processArea";
	public const string CATEGORY = "category";
	public const string PRIORITY = "priority";
	/// <summary>
	/// The value is "interval", not "iteration"; text that spells out the constant's name will not
	/// match it.
	/// </summary>
	public const string ITERATION = "interval";
	public const string CONTRIBUTOR = "contributor";
	public const string INTEGER = "integer";
	public const string FLOAT = "float";
	public const string DECIMAL = "decimal";
	public const string SEVERITY = "severity";
	public const string DELIVERABLE = "deliverable";
	public const string LONG = "long";
	public const string BOOLEAN = "boolean";
	public const string COMMENTS = "comments";
	public const string SUBSCRIPTIONS = "subscriptions";
	public const string APPROVAL_DESCRIPTORS = "approvalDescriptors";
	public const string APPROVALS = "approvals";
	public const string WORK_ITEM = "workItem";
	public const string TAG = "tag";
	public const string TYPE = "type";
	public const string CUSTOM_ATTRIBUTE = "customAttribute";
	public const string APPROVAL_STATE = "approvalState";
	public const string APPROVAL_TYPE = "approvalType";
	public const string DURATION = "duration";
	public const string CONTENT = "content";
	public const string FILE_SIZE = "fileSize";
	public const string REFERENCE = "reference";

	/// <summary>
	/// TAGS ("tags") differs from TAG ("tag") by one letter, and only TAGS is in
	/// CUSTOM_ATTRIBUTE_TYPES.
	/// </summary>
	public const string TAGS = "tags";
	public const string WORK_ITEM_LIST = "workItemList";
	public const string CONTRIBUTOR_LIST = "contributorList";
	public const string PROCESS_AREA_LIST = "processAreaList";
	public const string PROJECT_AREA_LIST = "projectAreaList";
	public const string TEAM_AREA_LIST = "teamAreaList";
	// It is a synthetic attribute type so not in IAttributeHandle
	public const string WIKI_TYPE = "wiki";
	/// <summary>
	/// Holds twelve types; FLOAT, TAG and the area or contributor types are not among them.
	/// Membership is by exact string value, and the list is one shared mutable instance, so any
	/// addition is seen by every caller.
	/// </summary>
	public static readonly List<string> CUSTOM_ATTRIBUTE_TYPES = new List<string>() {SMALL_STRING, MEDIUM_STRING, LARGE_STRING, MEDIUM_HTML, LARGE_HTML, INTEGER, LONG,
        DECIMAL, BOOLEAN, TIMESTAMP, TAGS, DURATION};
}
}
