/*
 * Team area contract that adds only the ITeamAreaHandle interface to ProcessArea.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TeamArea
		: ProcessArea, ITeamAreaHandle
	{
	}
}
