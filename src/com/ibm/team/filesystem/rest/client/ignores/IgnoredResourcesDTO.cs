/*
 * Reports ignored paths as a data contract, split by kind into files, folders and symbolic links,
 * each a PathDTO array that is null when absent.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.ignores
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.ignores")]
   public class IgnoredResourcesDTO : Value
   {
      [DataMember(Name = "ignoredFiles", Order = 1)]
      public PathDTO[] IgnoredFiles { get; set; }
      [DataMember(Name = "ignoredFolders", Order = 2)]
      public PathDTO[] IgnoredFolders { get; set; }
      [DataMember(Name = "ignoredSymbolicLinks", Order = 3)]
      public PathDTO[] IgnoredSymbolicLinks { get; set; }
      /// <summary>
      /// Held as plain strings, unlike the three PathDTO lists above.
      /// </summary>
      [DataMember(Name = "unknownPaths", Order = 4)]
      public string[] UnknownPaths { get; set; }
   }
}
