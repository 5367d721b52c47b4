/*
 * Pairs a versionable handle from com.ibm.team.scm with a PathDTO as a data contract;
 * LoadOverlapDTO.OverlappingItems holds these, and either member is null when absent.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class OverlappedItemDTO : Value
   {
      [DataMember(Name = "versionableHandle", Order = 1)]
      public IVersionableHandle VersionableHandle { get; set; }
      [DataMember(Name = "path", Order = 2)]
      public PathDTO Path { get; set; }
   }
}
