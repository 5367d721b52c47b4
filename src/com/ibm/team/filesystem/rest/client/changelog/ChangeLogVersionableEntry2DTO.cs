/*
 * Extends ChangeLogVersionableEntryDTO with short and long version id strings. It serializes the
 * base entry fields, then segments and resolved, then these two.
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
   public class ChangeLogVersionableEntry2DTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogVersionableEntryDTO
   {
      [DataMember(Name="shortVersionId", Order=1)]
      public string ShortVersionId { get; set; }
      
      /// <summary>
      /// The short and long forms are independent strings, and nothing here derives one from the
      /// other or checks that they agree.
      /// </summary>
      [DataMember(Name="longVersionId", Order=2)]
      public string LongVersionId { get; set; }
   }
   

}
