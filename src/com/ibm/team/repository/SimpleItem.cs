/*
 * Item level that adds a predecessor string, written after all inherited Item members despite its
 * Order of 1.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository {

	[DataContract( Namespace="com.ibm.team.repository")]
	public class SimpleItem : ManagedItem, ISimpleItemHandle
	{
		[DataMember( Name="predecessor", Order=1 )]
		public string Predecessor { get; set; }
	}
}
