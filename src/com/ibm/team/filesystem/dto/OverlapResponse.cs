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
   /// Reply to an OverlapRequest, echoing the location that was examined.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class OverlapResponse : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// The local change location can be a workspace.
      /// </summary>
      [DataMember(Name="workspace", Order=1)]
      public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
      
      /// <summary>
      /// The local change location can be a component.
      /// </summary>
      [DataMember(Name="component", Order=2)]
      public com.ibm.team.scm.IComponentHandle Component { get; set; }
      
      /// <summary>
      /// The local change location can be a baseline.
      /// </summary>
      [DataMember(Name="baseline", Order=3)]
      public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
      
      /// <summary>
      /// The versionables that overlap.
      /// </summary>
      [DataMember(Name="overlapDescriptions", Order=4)]
      public global::com.ibm.team.filesystem.dto.OverlapDescription[] OverlapDescriptions { get; set; }
      
      /// <summary>
      /// Ancestor reports for the overlapping items, kept parallel to the descriptions only if the
      /// sender fills them that way.
      /// </summary>
      [DataMember(Name="ancestorReports", Order=5)]
      public com.ibm.team.scm.dto.AncestorReport[] AncestorReports { get; set; }
   }
   

}
