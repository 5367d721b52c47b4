/*
 * Identifies a contributor by item id, name and user id, with a current-user flag;
 * WorkspaceDetailsDTO.LockedBy holds one.
 */
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.locks
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.locks")]
   public class ContributorNameDTO : Value
   {
      [DataMember(Name = "contributorItemId", Order = 1)]
      public string ContributorItemId { get; set; }
      [DataMember(Name = "name", Order = 2)]
      public string Name { get; set; }
      [DataMember(Name = "userId", Order = 3)]
      public string UserId { get; set; }
      /// <summary>
      /// Reads false when absent.
      /// </summary>
      [DataMember(Name = "currentUser", Order = 4)]
      public bool CurrentUser { get; set; }
   }
}
