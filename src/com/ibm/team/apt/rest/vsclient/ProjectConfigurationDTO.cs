/*
 * Carries two string settings, output format and progress mode. Nothing here validates them, so
 * any string, including null, passes through unchanged.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.apt.rest.vsclient {
	[DataContract(Namespace="com.ibm.team.apt.rest.vsclient")]
	public class ProjectConfigurationDTO
		: Value
	{
		
		[DataMember(Name=@"outputFormat", Order=1)]
		public string OutputFormat { get; set; } 
		
		[DataMember(Name=@"progressMode", Order=2)]
		public string ProgressMode { get; set; } 
		
	}
}
