/*
 * Groups FileAreaUpdate entries into four arrays, one each for adds, moves, deletes and modifies.
 * LocalChangeUndoReport holds one of these in its updates member. The type has no logic of its
 * own.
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
   public class FileAreaUpdateReport2 : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// The Order values 1 to 4 fix the serialized sequence as adds, moves, deletes, modifies.
      /// Renumbering them changes the element order.
      /// </summary>
      [DataMember(Name="adds", Order=1)]
      public global::com.ibm.team.filesystem.dto.FileAreaUpdate[] Adds { get; set; }
      
      [DataMember(Name="moves", Order=2)]
      public global::com.ibm.team.filesystem.dto.FileAreaUpdate[] Moves { get; set; }
      
      [DataMember(Name="deletes", Order=3)]
      public global::com.ibm.team.filesystem.dto.FileAreaUpdate[] Deletes { get; set; }
      
      [DataMember(Name="modifies", Order=4)]
      public global::com.ibm.team.filesystem.dto.FileAreaUpdate[] Modifies { get; set; }
   }
   

}
