/*
 * Describes a release by item id, name, artifact URI, two flags, creation date, an IterationDTO,
 * description, sequence value and configuration URI, written in Order 1 to 10.
 */
using System.Runtime.Serialization; 

namespace com.ibm.team.workitem.rest.dto { 
	[DataContract(Namespace="com.ibm.team.workitem.rest.dto")]  
	public partial class  ReleaseDTO : com.ibm.team.repository.dtos.Value  { 


		[DataMember(Name="itemId", Order=1)]  
		public string ItemId { get; set; }

		[DataMember(Name="name", Order=2)]  
		public string Name { get; set; }

		[DataMember(Name="artifactUri", Order=3)]  
		public string ArtifactUri { get; set; }

		[DataMember(Name="isFiltered", Order=4)]  
		public bool IsFiltered { get; set; }

		[DataMember(Name="isArchived", Order=5)]  
		public bool IsArchived { get; set; }

		/// <summary>
		/// Unlike the string dates in the other contracts here, this one is a long, so it is
		/// written as a number and defaults to 0.
		/// </summary>
		[DataMember(Name="creationDate", Order=6)]  
		public long CreationDate { get; set; }

		[DataMember(Name="iteration", Order=7)]  
		public com.ibm.team.workitem.rest.dto.IterationDTO Iteration { get; set; }

		[DataMember(Name="description", Order=8)]  
		public string Description { get; set; }

		/// <summary>
		/// A plain int with no range defined here; 0 is written when unset.
		/// </summary>
		[DataMember(Name="sequenceValue", Order=9)]  
		public int SequenceValue { get; set; }

		[DataMember(Name="configurationURI", Order=10)]  
		public string ConfigurationURI { get; set; }


	} //EOC 
} //EONS 
