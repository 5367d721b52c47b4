/*
 * Internal enum with two members: BROWSER as 0 and ITEMID as 1.
 */
namespace com.ibm.team.scm.workitem.handlers
{
	internal enum WorkItemURLType
	{
		BROWSER = 0,
		ITEMID = 1,
	}
}
