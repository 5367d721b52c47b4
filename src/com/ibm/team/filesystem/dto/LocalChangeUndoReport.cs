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
   /// Result of undoing local changes, with the same failure convention as LoadTree through
   /// Inaccessible.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class LocalChangeUndoReport : com.ibm.team.repository.dtos.Value
   {
      /// <summary>
      /// Groups the affected files by adds, moves, deletes and modifies rather than as one flat
      /// list.
      /// </summary>
      [DataMember(Name="updates", Order=1)]
      public com.ibm.team.filesystem.dto.FileAreaUpdateReport2 Updates { get; set; }
      
      [DataMember(Name="configurationState", Order=2)]
      public com.ibm.team.scm.dto.SynchronizationTime ConfigurationState { get; set; }
      
      /// <summary>
      /// Repository content was not accessible. This is non-null if and
      /// only if there was a problem accessing repository content. In
      /// this case, the actual operation has failed; we return this
      /// structure instead of just throwing to allow us to better control
      /// how we report the issue.
      /// </summary>
      [DataMember(Name="inaccessible", Order=3)]
      public global::com.ibm.team.filesystem.dto.Inaccessible Inaccessible { get; set; }
   }
   

}
