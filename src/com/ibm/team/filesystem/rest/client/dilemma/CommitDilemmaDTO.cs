/*
 * Groups seven problem lists as a data contract: link warnings plus encoding and line-delimiter
 * errors from the resource namespace, and three lists of ShareableDTO. Each list is null when its
 * member is absent, so callers check for null before iterating; UnLoadResultDTO.CommitDilemma
 * carries one of these.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.dilemma
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.dilemma")]
   public class CommitDilemmaDTO : Value
   {
      [DataMember(Name = "brokenLinks", Order = 1)]
      public com.ibm.team.filesystem.rest.client.resource.SymlinkWarningDTO[] BrokenLinks { get; set; }
      [DataMember(Name = "encodingFailures", Order = 2)]
      public com.ibm.team.filesystem.rest.client.resource.EncodingErrorDTO[] EncodingFailures { get; set; }
      [DataMember(Name = "lineDelimiterFailures", Order = 3)]
      public com.ibm.team.filesystem.rest.client.resource.LineDelimiterErrorDTO[] LineDelimiterFailures { get; set; }
      /// <summary>
      /// Uses the same SymlinkWarningDTO type as BrokenLinks; only the wire key tells the two lists
      /// apart.
      /// </summary>
      [DataMember(Name = "nonInteroperableLinks", Order = 4)]
      public com.ibm.team.filesystem.rest.client.resource.SymlinkWarningDTO[] NonInteroperableLinks { get; set; }
      [DataMember(Name = "predecessorDeletedShareables", Order = 5)]
      public ShareableDTO[] PredecessorDeletedShareables { get; set; }
      [DataMember(Name = "nonPatchShareables", Order = 6)]
      public ShareableDTO[] NonPatchShareables { get; set; }
      [DataMember(Name = "localConflictShareables", Order = 7)]
      public ShareableDTO[] LocalConflictShareables { get; set; }
   }
}
