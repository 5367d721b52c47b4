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
   /// Carries only line delimiter values; the base ChangeDetail members are serialized in their own
   /// order before these.
   /// </summary>
   [DataContract(Namespace="com.ibm.team.filesystem.dto")]
   public class LineDelimiterChangeDetail : com.ibm.team.scm.dto2.ChangeDetail
   {
      /// <summary>
      /// The line delimiter value in the before state.
      /// </summary>
      [DataMember(Name="beforeLineDelimiterValue", Order=1)]
      public int BeforeLineDelimiterValue { get; set; }
      
      /// <summary>
      /// The line delimiter value in the after state.
      /// </summary>
      [DataMember(Name="afterLineDelimiterValue", Order=2)]
      public int AfterLineDelimiterValue { get; set; }
   }
   

}
