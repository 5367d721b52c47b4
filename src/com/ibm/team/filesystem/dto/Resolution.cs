/*
 * Pairs an UpdateReport with an array of change set handles as a single serialized value.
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

namespace com.ibm.team.filesystem.dto
{
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class Resolution : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// The changes yet to be accepted.
      /// </summary>
      [DataMember(Name="updateReport", Order=1)]
      public com.ibm.team.scm.dto.UpdateReport UpdateReport { get; set; }
      
      /// <summary>
      /// Despite the singular name, ChangeSet holds an array of IChangeSetHandle. Callers must
      /// treat it as zero or more change sets, and possibly null.
      /// </summary>
      [DataMember(Name="changeSet", Order=2)]
      public com.ibm.team.scm.IChangeSetHandle[] ChangeSet { get; set; }
   }
   

}
