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
   /// <summary>
   /// This represents a conflict between a number of versionable handles (conflicts).
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class LogicalConflict : global::com.ibm.team.filesystem.dto.LogicalChange
   {
      /// <summary>
      /// The conflicting versionables.
      /// </summary>
      [DataMember(Name="conflicts", Order=1)]
      public com.ibm.team.scm.IVersionableHandle[] Conflicts { get; set; }
      
      /// <summary>
      /// The type of conflict.
      /// </summary>
      [DataMember(Name="conflictType", Order=2)]
      public int ConflictType { get; set; }
      
      /// <summary>
      /// Mechanism for speedy representation to client.
      /// </summary>
      [DataMember(Name="selectedChangeDetails", Order=3)]
      public int SelectedChangeDetails { get; set; }
   }
   

}
