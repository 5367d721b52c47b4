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
   /// Result of a load. When Inaccessible is set, FileAreaUpdates and ConfigurationState should not
   /// be relied on as a completed load.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class LoadTree : com.ibm.team.repository.dtos.Value
   {
      [DataMember(Name="fileAreaUpdates", Order=1)]
      public global::com.ibm.team.filesystem.dto.FileAreaUpdate[] FileAreaUpdates { get; set; }
      
      /// <summary>
      /// State the client should record after applying the updates above.
      /// </summary>
      [DataMember(Name="configurationState", Order=2)]
      public global::com.ibm.team.scm.dto.SynchronizationTime ConfigurationState { get; set; }
      
      /// <summary>
      /// Repository content was not accessible. This is non-null if and
      /// only if there was a problem accessing repository content. In
      /// this case, the actual operation has failed; we return this
      /// structure instead of just throwing to allow us to better control
      /// how we report the issue.
      /// </summary>
      [DataMember(Name="inaccessible", Order=3)]
      public com.ibm.team.filesystem.dto.Inaccessible Inaccessible { get; set; }
   }
   

}
