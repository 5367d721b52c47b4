/*
 * A change-log entry that adds an int baseline id, a creation time as a long and a creator to the
 * ChangeLogEntryDTO members. The base members are serialized before these three.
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
   public class ChangeLogBaselineEntryDTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO
   {
      /// <summary>
      /// BaselineId is an int, while the ItemId inherited from the base is a string, so the two are
      /// separate values.
      /// </summary>
      [DataMember(Name="baselineId", Order=1)]
      public int BaselineId { get; set; }
      
      /// <summary>
      /// The creation time is a raw long with no unit stated here. ChangeLogChangeSetEntryDTO uses
      /// the same long form.
      /// </summary>
      [DataMember(Name="creationDate", Order=2)]
      public long CreationDate { get; set; }
      
      [DataMember(Name="creator", Order=3)]
      public global::com.ibm.team.filesystem.rest.client.core.ContributorDTO Creator { get; set; }
   }
   

}
