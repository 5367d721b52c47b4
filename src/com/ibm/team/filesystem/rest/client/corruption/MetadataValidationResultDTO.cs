/*
 * Reports a single validity flag as a data contract; a missing isValid member deserializes to
 * false, so absent data reads as not valid.
 */
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.corruption
{
   [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.corruption")]
   public class MetadataValidationResultDTO : Value
   {
      [DataMember(Name = "isValid", Order = 1)]
      public bool IsValid { get; set; }
   }
}
