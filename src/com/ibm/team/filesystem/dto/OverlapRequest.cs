/*
 * Names a location by workspace, baseline and component handles and lists a group of versionable
 * handles. OverlapResponse has the same three location handles under the same keys.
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
   public class OverlapRequest : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// The serialized order here is workspace, baseline, component. OverlapResponse uses
      /// workspace, component, baseline, so the keys match but the element order differs.
      /// </summary>
      [DataMember(Name="workspace", Order=1)]
      public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
      
      [DataMember(Name="baseline", Order=2)]
      public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
      
      [DataMember(Name="component", Order=3)]
      public com.ibm.team.scm.IComponentHandle Component { get; set; }
      
      /// <summary>
      /// Group is an array of handles, and nothing in this type requires it to be non-empty.
      /// </summary>
      [DataMember(Name="group", Order=4)]
      public com.ibm.team.scm.IVersionableHandle[] Group { get; set; }
   }
   

}
