/*
 * Wraps one repository object as target, so any repository object can travel inside a value
 * contract.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using System;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class EObjectWrapper : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "target", Order = 1)]
		public com.ibm.team.repository.Object Target
		{
			get;
			set;
		}
	}
}
