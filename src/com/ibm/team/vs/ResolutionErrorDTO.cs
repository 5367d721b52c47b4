/*
 * Reports a failure with a message, an optional numeric code and a flag for authentication errors.
 */
using System;
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto {
	[DataContract(Namespace="com.ibm.team.vs.internal.service.dto")]
	public class ResolutionErrorDTO
		: Value
	{
		
		[DataMember(Name=@"errorMessage", Order=1)]
		public string ErrorMessage { get; set; } 
		
		/// <summary>
		/// The code is nullable, so a missing code stays null rather than reading as 0.
		/// </summary>
		[DataMember(Name=@"errorCode", Order=2)]
		public Nullable<int> ErrorCode { get; set; } 
		
		[DataMember(Name=@"authenticationError", Order=3)]
		public bool AuthenticationError { get; set; } 
		
	}
}
