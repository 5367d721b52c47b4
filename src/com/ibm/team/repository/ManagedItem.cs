/*
 * Middle level of the item chain, between Item and SimpleItem; it adds no members to Item.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository {

	[DataContract( Namespace="com.ibm.team.repository")]
	public class ManagedItem : Item, IManagedItemHandle
	{
	}
}
