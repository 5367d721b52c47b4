/*
 * Handle counterpart of TeamArea: a ProcessAreaHandle typed as ITeamAreaHandle, with no members of
 * its own.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class TeamAreaHandle
		: ProcessAreaHandle, ITeamAreaHandle
	{
	}
}
