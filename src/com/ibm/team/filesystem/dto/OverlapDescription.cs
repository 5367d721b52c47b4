/*
 * Pairs one versionable handle with the child handles listed as overlapping it. OverlapResponse
 * carries an array of these in overlapDescriptions.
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
   public class OverlapDescription : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="element", Order=1)]
      public com.ibm.team.scm.IVersionableHandle Element { get; set; }
      
      /// <summary>
      /// Children are stored as handles only, with no paths or content. The array can be null or
      /// empty independently of Element.
      /// </summary>
      [DataMember(Name="overlappedChildren", Order=2)]
      public com.ibm.team.scm.IVersionableHandle[] OverlappedChildren { get; set; }
   }
   

}
