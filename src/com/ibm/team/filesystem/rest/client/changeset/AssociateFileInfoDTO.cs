/*
 * Pairs a link type id string with an array of AssociateChangeRequestInfoDTO entries.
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
   public class AssociateFileInfoDTO : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// LinkTypeId is a separate string from each entry's ProjectLinkType. Nothing in this type
      /// requires the two to match.
      /// </summary>
      [DataMember(Name="linkTypeId", Order=1)]
      public string LinkTypeId { get; set; }
      
      [DataMember(Name="serviceProviders", Order=2)]
      public global::com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[] ServiceProviders { get; set; }
   }
   

}
