/*
 * Describes stored content without holding its bytes: ids for the content and its delta
 * predecessor, its length, encoding, type, checksum and line-delimiter data.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.repository {
	[DataContract(Namespace="com.ibm.team.repository")]
	public class Content : com.ibm.team.repository.dtos.Value {
		[DataMember(Name="deltaPredecessor",Order=1)]
		public string DeltaPredecessor { get; set; }
		[DataMember(Name="contentId",Order=2)]
		public string ContentId { get; set; }
		/// <summary>
		/// ContentLength, Checksum and LineDelimiterCount are longs and read as 0 when absent from
		/// the input.
		/// </summary>
		[DataMember(Name="contentLength",Order=3)]
		public long ContentLength { get; set; }
		[DataMember(Name="characterEncoding",Order=4)]
		public string CharacterEncoding { get; set; }
		[DataMember(Name="contentType",Order=5)]
		public string ContentType { get; set; }
		[DataMember(Name="checksum",Order=6)]
		public long Checksum { get; set; }
		[DataMember(Name="lineDelimiterSetting",Order=7)]
		public int LineDelimiterSetting { get; set; }
		[DataMember(Name="lineDelimiterCount",Order=8)]
		public long LineDelimiterCount { get; set; }
	}
}
