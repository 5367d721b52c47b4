/*
 * Defines a serializable value object that carries an array of SCM components under the
 * data-contract name "components".
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	/// <summary>
	/// Same shape as ScmComponentList.
	/// </summary>
	[DataContract]
	public class ScmComponentList2 : Value {
		/// <summary>
		/// The serialized key is lowercase "components", not the property name.
		/// </summary>
		[DataMember(Name="components", Order=1)]
		public ScmComponent[] Components { get; set; }
	}
}
