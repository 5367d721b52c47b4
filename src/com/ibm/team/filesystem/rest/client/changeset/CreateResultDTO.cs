/*
 * Carries one value, the item id string of a change set.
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

namespace com.ibm.team.filesystem.rest.client.changeset
{
   [DataContract(Namespace="com.ibm.team.filesystem.rest.client.changeset")]
   public class CreateResultDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// As a string, ChangeSetItemId is null when unset, so callers should check it before use.
      /// </summary>
      [DataMember(Name="changeSetItemId", Order=1)]
      public string ChangeSetItemId { get; set; }
   }
   

}
