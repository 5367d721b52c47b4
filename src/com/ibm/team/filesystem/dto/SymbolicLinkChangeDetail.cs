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
   /// Before and after state of a symbolic link change.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class SymbolicLinkChangeDetail : com.ibm.team.scm.dto2.ChangeDetail
   {
      /// <summary>
      /// Target strings are passed as stored; null means no target on that side.
      /// </summary>
      [DataMember(Name="beforeTarget", Order=1)]
      public string BeforeTarget { get; set; }
      
      [DataMember(Name="afterTarget", Order=2)]
      public string AfterTarget { get; set; }
      
      /// <summary>
      /// This denotes whether the before symbolic link target is a directory or not.
      /// </summary>
      [DataMember(Name="beforeDirectory", Order=3)]
      public bool BeforeDirectory { get; set; }
      
      /// <summary>
      /// This denotes whether the after symbolic link target is a directory or not.
      /// </summary>
      [DataMember(Name="afterDirectory", Order=4)]
      public bool AfterDirectory { get; set; }
   }
   

}
