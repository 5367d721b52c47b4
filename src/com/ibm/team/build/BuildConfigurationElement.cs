/*
 * Value describing one build configuration element. Its id, property list, phase string, name and
 * description are written in Order 1 to 5, so properties come before the name on the wire.
 * Changing any Name or Order changes the wire format.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildConfigurationElement : Value
	{
		[DataMember( Name="elementId", Order=1 )]
		public string ElementId { get; set; }
		[DataMember( Name="configurationProperties", Order=2 )]
		public ConfigurationProperty[] ConfigurationProperties { get; set; }
		[DataMember( Name="internalBuildPhase", Order=3 )]
		public string InternalBuildPhase { get; set; }
		[DataMember( Name="name", Order=4 )]
		public string Name { get; set; }
		[DataMember( Name="description", Order=5 )]
		public string Description { get; set; }
	}
}
