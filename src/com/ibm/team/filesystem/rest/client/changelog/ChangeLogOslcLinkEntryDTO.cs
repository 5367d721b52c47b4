/*
 * A change-log entry that adds one target URI string to the base fields.
 * ChangeLogChangeSetEntryDTO holds these in its OslcLinks array.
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
   public class ChangeLogOslcLinkEntryDTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO
   {
      /// <summary>
      /// TargetUri is kept as a string, not System.Uri, so it is not parsed or validated when read.
      /// </summary>
      [DataMember(Name="targetUri", Order=1)]
      public string TargetUri { get; set; }
   }
   

}
