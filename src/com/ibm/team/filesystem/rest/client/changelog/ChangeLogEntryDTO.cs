/*
 * Base of the baseline, change set, component, direction, link, root, versionable and work item
 * entry types. ChildEntries is typed to this base, so one tree can mix subclasses. The members of
 * this base are serialized before those a subclass adds.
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
   /// <summary>
   /// A common data-transfer-object representing entries in a change-log.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.rest.client.changelog")]
   public class ChangeLogEntryDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// EntryType is a free string, and nothing in this type ties it to the subclass actually
      /// used.
      /// </summary>
      [DataMember(Name="entryType", Order=1)]
      public string EntryType { get; set; }
      
      /// <summary>
      /// ItemId is a string here, while some subclasses add their own numeric ids such as
      /// BaselineId and WorkItemNumber.
      /// </summary>
      [DataMember(Name="itemId", Order=2)]
      public string ItemId { get; set; }
      
      /// <summary>
      /// Any changes that are nested beneath this change-log entry.
      /// </summary>
      [DataMember(Name="childEntries", Order=3)]
      public global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO[] ChildEntries { get; set; }
      
      /// <summary>
      /// EntryName sits last at Order 4, so its element follows childEntries. Nested entries can
      /// have their own ChildEntries, so a walk is recursive and must handle null arrays.
      /// </summary>
      [DataMember(Name="entryName", Order=4)]
      public string EntryName { get; set; }
   }
   

}
