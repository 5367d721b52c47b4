/*
 * Bundles LogicalConflict entries, two arrays of LogicalChange and an UpdateReport from the
 * scm.dto namespace into one serialized value.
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
   public class LogicalConflictReport : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// Conflicts uses the subclass LogicalConflict. The next two arrays use the base
      /// LogicalChange type, so at runtime they can also hold LogicalConflict instances.
      /// </summary>
      [DataMember(Name="conflicts", Order=1)]
      public global::com.ibm.team.filesystem.dto.LogicalConflict[] Conflicts { get; set; }
      
      [DataMember(Name="pendingChanges", Order=2)]
      public global::com.ibm.team.filesystem.dto.LogicalChange[] PendingChanges { get; set; }
      
      [DataMember(Name="deferredChanges", Order=3)]
      public global::com.ibm.team.filesystem.dto.LogicalChange[] DeferredChanges { get; set; }
      
      /// <summary>
      /// The conflictReport key begins like conflicts but names a separate member of a different
      /// type, UpdateReport, at Order 4.
      /// </summary>
      [DataMember(Name="conflictReport", Order=4)]
      public com.ibm.team.scm.dto.UpdateReport ConflictReport { get; set; }
   }
   

}
