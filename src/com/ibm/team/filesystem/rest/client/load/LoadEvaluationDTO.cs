/*
 * Collects a load evaluation's findings as one data contract: overlaps, shares to remove or load,
 * collisions, out-of-sync shares, invalid requests and locations, multiple sandbox loads, load
 * rule problems and one flag. Each array is null when its member is absent, so callers check for
 * null before iterating.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class LoadEvaluationDTO : Value
   {
      [DataMember(Name = "overlappingLoadRequests", Order = 1)]
      public LoadOverlapDTO[] OverlappingLoadRequests { get; set; }
      [DataMember(Name = "sharesToBeRemoved", Order = 2)]
      public RemovedShareDTO[] SharesToBeRemoved { get; set; }
      [DataMember(Name = "collisions", Order = 3)]
      public CollisionDTO[] Collisions { get; set; }
      [DataMember(Name = "sharesOutOfSync", Order = 4)]
      public ShareDTO[] SharesOutOfSync { get; set; }
      [DataMember(Name = "newSharesToLoad", Order = 5)]
      public ShareToLoadDTO[] NewSharesToLoad { get; set; }
      /// <summary>
      /// InvalidLoadLocations below uses the same element type; only the wire key separates the two
      /// lists.
      /// </summary>
      [DataMember(Name = "invalidLoadRequests", Order = 6)]
      public InvalidLoadRequestDTO[] InvalidLoadRequests { get; set; }
      [DataMember(Name = "multipleSandboxLoads", Order = 7)]
      public MultipleSandboxLoadDTO[] MultipleSandboxLoads { get; set; }
      /// <summary>
      /// The only non-array member; reads false when absent.
      /// </summary>
      [DataMember(Name = "invalidFilterForOldLoadRuleFormat", Order = 8)]
      public bool InvalidFilterForOldLoadRuleFormat { get; set; }
      [DataMember(Name = "invalidLoadLocations", Order = 9)]
      public InvalidLoadRequestDTO[] InvalidLoadLocations { get; set; }
      [DataMember(Name = "loadRuleProblems", Order = 10)]
      public com.ibm.team.filesystem.rest.client.core.StatusDTO[] LoadRuleProblems { get; set; }
   }
}
