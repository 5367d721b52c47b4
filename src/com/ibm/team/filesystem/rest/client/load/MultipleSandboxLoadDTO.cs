/*
 * Ties a configuration descriptor to several sandbox strings and load locations as a data
 * contract, with three remoteLoadConflict strings; LoadEvaluationDTO.MultipleSandboxLoads holds
 * these.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.load
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
   public class MultipleSandboxLoadDTO : Value
   {
      [DataMember(Name = "configuration", Order = 1)]
      public com.ibm.team.filesystem.rest.client.core.ConfigurationDescriptorDTO Configuration { get; set; }
      [DataMember(Name = "sandboxes", Order = 2)]
      public string[] Sandboxes { get; set; }
      [DataMember(Name = "loadLocations", Order = 3)]
      public LoadLocationDTO[] LoadLocations { get; set; }
      /// <summary>
      /// The three remoteLoadConflict strings are separate members, each null when absent and read
      /// independently of Sandboxes.
      /// </summary>
      [DataMember(Name = "remoteLoadConflictWorkspaceName", Order = 4)]
      public string RemoteLoadConflictWorkspaceName { get; set; }
      [DataMember(Name = "remoteLoadConflictHostName", Order = 5)]
      public string RemoteLoadConflictHostName { get; set; }
      [DataMember(Name = "remoteLoadConflictPath", Order = 6)]
      public string RemoteLoadConflictPath { get; set; }
   }
}
