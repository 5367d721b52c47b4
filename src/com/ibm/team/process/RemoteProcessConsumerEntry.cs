/*
 * Carries one cache URL string; ProjectArea keeps an array of these as its remote process
 * consumers.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class RemoteProcessConsumerEntry
		: Value
	{
		
		[DataMember(Name=@"cacheUrl", Order=1)]
		public string CacheUrl { get; set; } 
	}
}
