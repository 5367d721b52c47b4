/*
 * Adds a work item number and a resolver contributor to the base entry. ChangeLogChangeSetEntryDTO
 * holds these in its WorkItems array.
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
   public class ChangeLogWorkItemEntryDTO : global::com.ibm.team.filesystem.rest.client.changelog.ChangeLogEntryDTO
   {
      /// <summary>
      /// WorkItemNumber is a long and is separate from the string ItemId inherited from the base.
      /// An unset number reads as 0.
      /// </summary>
      [DataMember(Name="workItemNumber", Order=1)]
      public long WorkItemNumber { get; set; }
      
      [DataMember(Name="resolver", Order=2)]
      public global::com.ibm.team.filesystem.rest.client.core.ContributorDTO Resolver { get; set; }
   }
   

}
