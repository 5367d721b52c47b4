/*
 * Three strings describing a project link: its type, label and target service URL.
 * AssociateFileInfoDTO holds an array of these as ServiceProviders.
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
   public class AssociateChangeRequestInfoDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="projectLinkType", Order=1)]
      public string ProjectLinkType { get; set; }
      
      [DataMember(Name="projectLinkLabel", Order=2)]
      public string ProjectLinkLabel { get; set; }
      
      /// <summary>
      /// The URL is a plain string that is not parsed here. ChangeLogRootEntryDTO and
      /// ChangeLogOslcLinkEntryDTO keep their URIs as strings in the same way.
      /// </summary>
      [DataMember(Name="projectLinkTargetServiceUrl", Order=3)]
      public string ProjectLinkTargetServiceUrl { get; set; }
   }
   

}
