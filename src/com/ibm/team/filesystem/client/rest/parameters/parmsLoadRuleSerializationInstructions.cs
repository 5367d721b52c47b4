/*
 * Options for writing a load rule out: comment lines, result folder and preferred file name, two
 * nullable naming flags and an override string. comments alone has no initializer, yet it also
 * defaults to null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadRuleSerializationInstructions")]
	public class ParmsLoadRuleSerializationInstructions : IParameterWrapper
	{
		
		public string[] comments;		
		public string resultFolder = null;		
		public string preferredFileName = null;
		public System.Nullable<bool> useComponentName = null;
		public System.Nullable<bool> useRepositoryPath = null;
		public string eclipseOptionOverride = null;
	}
}
