/*
 * Adds nothing to the base item report, so only inherited members are serialized.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemNWayConflictReport : ItemBaseReport
	{
	}
}
