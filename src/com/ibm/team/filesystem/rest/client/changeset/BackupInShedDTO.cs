/*
 * Pairs a ShareableDTO with a ShedLocation string as one serialized value.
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
   public class BackupInShedDTO : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="shareable", Order=1)]
      public com.ibm.team.filesystem.rest.client.core.ShareableDTO Shareable { get; set; }
      
      /// <summary>
      /// ShedLocation is a bare string, and this type does not check that it names an existing
      /// location.
      /// </summary>
      [DataMember(Name="shedLocation", Order=2)]
      public string ShedLocation { get; set; }
   }
   

}
