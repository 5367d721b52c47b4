/*
 * Reference form of the average-data item, carrying only the inherited handle fields.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildAverageDataHandle : SimpleItemHandle, IBuildAverageDataHandle
	{
	}
}
