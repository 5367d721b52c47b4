/*
 * Records one named property change with before and after values and a type, all carried as
 * strings whatever the property's own type.
 */
using System;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class PropertyChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "propertyName", Order = 1)]
		public string PropertyName { get; set; }
	
		[DataMemberAttribute(Name = "beforeValue", Order = 2)]
		public string BeforeValue { get; set; }
	
		[DataMemberAttribute(Name = "afterValue", Order = 3)]
		public string AfterValue { get; set; }
	
		[DataMemberAttribute(Name = "type", Order = 4)]
		public string Type { get; set; }
	}
}
