/*
 * Wraps a single string so that it can travel as a value object under the element wrappedString.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class EMFStringWrapper : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "wrappedString", Order = 1)]
		public string WrappedString
		{
			get;
			set;
		}
	}
}
