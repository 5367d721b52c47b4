/*
 * A change-log entry that carries work item and OslcLink entries as typed arrays, besides a
 * creation time and a creator.
 */
using com;
using com.ibm;
using com.ibm.team;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.dto;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.changelog;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.dto2;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.changelog
{
   [DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
   public class ChangeLogChangeSetEntryDTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO
   {
      /// <summary>
      /// Both WorkItems and the inherited ChildEntries can hold ChangeLogWorkItemEntryDTO objects,
      /// since ChildEntries is typed to the base. This type does not say which one a producer
      /// fills.
      /// </summary>
      [DataMember(Name="workItems", Order=1)]
      public global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogWorkItemEntryDTO[] WorkItems { get; set; }
      
      [DataMember(Name="oslcLinks", Order=2)]
      public global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogOslcLinkEntryDTO[] OslcLinks { get; set; }
      
      /// <summary>
      /// CreationDate and Creator match the members of ChangeLogBaselineEntryDTO in type and key,
      /// but here they sit at Order 3 and 4 instead of 2 and 3.
      /// </summary>
      [DataMember(Name="creationDate", Order=3)]
      public long CreationDate { get; set; }
      
      [DataMember(Name="creator", Order=4)]
      public global::com.ibm.team.filesystem.rest.client.core.ContributorDTO Creator { get; set; }
   }
   

}
