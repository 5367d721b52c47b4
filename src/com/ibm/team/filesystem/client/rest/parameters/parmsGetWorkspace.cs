/*
 * Asks for one workspace, with nullable flags that each choose whether a part of the reply, such
 * as components, flow targets, component owner, read scope, hierarchy or sandbox subfolder, is
 * included.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspace")]
	public class ParmsGetWorkspace : IValidatingParameterWrapper
	{
		public ParmsWorkspace workspace = null;
		/// <summary>
		/// Every flag here is Nullable&lt;bool&gt; starting at null, so an unset flag differs from
		/// false; ParmsGetWorkspaceDetails sends arrays of this type.
		/// </summary>
		public System.Nullable<bool> refresh = null;
		public System.Nullable<bool> includeComponents = null;
		public System.Nullable<bool> includeFlowTargets = null;
		public System.Nullable<bool> includeComponentOwner = null;
		public System.Nullable<bool> includeComponentReadScope = null;
		public System.Nullable<bool> includeComponentHierarchy = null;
		public System.Nullable<bool> includeSandboxSubfolder = null;	
	}
}
