/*
 * Extends ChangeSynopsis with a string id, two string arrays of other change ids and an int kind.
 * LogicalConflict derives from this type, so every conflict also carries these four members after
 * the ChangeSynopsis ones.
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
   public class LogicalChange : global::com.ibm.team.filesystem.dto.ChangeSynopsis
   {
      [DataMember(Name="id", Order=1)]
      public string Id { get; set; }
      
      /// <summary>
      /// Dependent and related changes are plain string arrays. Nothing in this type checks that
      /// they name existing ids or leave out this change's own Id.
      /// </summary>
      [DataMember(Name="dependentChanges", Order=2)]
      public string[] DependentChanges { get; set; }
      
      [DataMember(Name="relatedChanges", Order=3)]
      public string[] RelatedChanges { get; set; }
      
      /// <summary>
      /// Kind is a bare int with no enum in this type, and an unset value is 0.
      /// </summary>
      [DataMember(Name="kind", Order=4)]
      public int Kind { get; set; }
   }
   

}
