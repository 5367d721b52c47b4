/*
 * Returns target change sets as ChangeSetDTO objects together with a cancelled flag.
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
   public class CompleteChangeSetsResultDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="targetChangeSets", Order=1)]
      public global::com.ibm.team.filesystem.rest.client.core.ChangeSetDTO[] TargetChangeSets { get; set; }
      
      /// <summary>
      /// Cancelled follows the array at Order 2 here, while CheckInResultDTO, DeliverResultDTO and
      /// DiscardResultDTO put it at Order 1.
      /// </summary>
      [DataMember(Name="cancelled", Order=2)]
      public bool Cancelled { get; set; }
   }
   

}
