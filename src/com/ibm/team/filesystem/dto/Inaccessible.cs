/*
 * Lists versionable handles as one serialized array under the key requests. LoadTree and
 * LocalChangeUndoReport hold it in their inaccessible member.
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
   public class Inaccessible : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// The array may be null as well as empty, so readers should check for null before iterating.
      /// </summary>
      [DataMember(Name="requests", Order=1)]
      public global::com.ibm.team.scm.IVersionableHandle[] Requests { get; set; }
   }
   

}
