/*
 * Adds a path as string segments and a resolved flag to the base entry.
 * ChangeLogVersionableEntry2DTO builds on it.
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
   public class ChangeLogVersionableEntryDTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO
   {
      [DataMember(Name="segments", Order=1)]
      public string[] Segments { get; set; }
      
      /// <summary>
      /// Resolved is a plain bool, so an entry that never set it reads as false and cannot be told
      /// apart from an explicit false.
      /// </summary>
      [DataMember(Name="resolved", Order=2)]
      public bool Resolved { get; set; }
   }
   

}
