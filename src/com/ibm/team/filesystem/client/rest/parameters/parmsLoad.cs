/*
 * Gathers a load request: whole-component loads, single versionable loads and a load rule, plus
 * three nullable flags and a sandbox update handler. Its fields have no explicit initializers, yet
 * they still default to null like the others in this folder.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoad")]
	public class ParmsLoad : IValidatingParameterWrapper
	{
		public ParmsLoadComponentVersionables[] componentVersionablesToLoad;
		public ParmsLoadVersionable[] versionablesToLoad;
		public ParmsLoadRule loadRule;
		public System.Nullable<bool> deleteRemovedShares;
		public System.Nullable<bool> preserveLocalChanges;
		public System.Nullable<bool> preserveFileTimestamps;
		public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
	}
}
