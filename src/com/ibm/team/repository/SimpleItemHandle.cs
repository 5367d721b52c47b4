/*
 * Bare handle for simple items such as activities and average data; it adds no fields.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository {

	[DataContract( Namespace="com.ibm.team.repository")]
	public class SimpleItemHandle : ManagedItemHandle, ISimpleItemHandle
	{
	}
}
