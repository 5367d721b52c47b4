/*
 * Reports two independent flags, linkAdded and backLinkAdded, as one serialized value.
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
   public class AddChangeRequestDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="linkAdded", Order=1)]
      public bool LinkAdded { get; set; }
      
      /// <summary>
      /// Either flag can be true while the other is false. Both default to false, so an unset value
      /// looks the same as a link not added.
      /// </summary>
      [DataMember(Name="backLinkAdded", Order=2)]
      public bool BackLinkAdded { get; set; }
   }
   

}
