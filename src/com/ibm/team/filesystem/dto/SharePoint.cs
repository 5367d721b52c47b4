/*
 * Locates a versionable by workspace, baseline and component handles plus a versionable handle. It
 * also carries a copyFileArea string and a relative path kept as string segments.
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
   public class SharePoint : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="workspace", Order=1)]
      public com.ibm.team.scm.IWorkspaceHandle Workspace { get; set; }
      
      [DataMember(Name="baseline", Order=2)]
      public com.ibm.team.scm.IBaselineHandle Baseline { get; set; }
      
      [DataMember(Name="component", Order=3)]
      public com.ibm.team.scm.IComponentHandle Component { get; set; }
      
      [DataMember(Name="versionable", Order=4)]
      public com.ibm.team.scm.IVersionableHandle Versionable { get; set; }
      
      /// <summary>
      /// CopyFileArea is a plain string, not a handle like the four members before it, so no
      /// repository type checks it.
      /// </summary>
      [DataMember(Name="copyFileArea", Order=5)]
      public string CopyFileArea { get; set; }
      
      /// <summary>
      /// RelativePath holds one string per path segment. Joining them needs a separator chosen by
      /// the reader, because this type stores none.
      /// </summary>
      [DataMember(Name="relativePath", Order=6)]
      public string[] RelativePath { get; set; }
   }
   

}
