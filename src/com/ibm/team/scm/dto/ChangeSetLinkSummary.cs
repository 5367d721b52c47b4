/*
 * Carries a text summary together with an array of link handles and a change set handle, as one
 * serializable value.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A DTO containing a summary for a set of links. This DTO is returned by the getChangeSetLinkSummary method.</summary>
	[DataContract(Name = "ChangeSetLinkSummary", Namespace = "com.ibm.team.scm.dto")]
	public class ChangeSetLinkSummary : com.ibm.team.repository.dtos.Value
	{
		private string _summary;
		/// <summary>
		/// Links are held as general auditable handles, so the array can mix item types; nothing
		/// here ties the array's length or content to the summary text.
		/// </summary>
		private com.ibm.team.repository.IAuditableHandle[] _links;
		private IChangeSetHandle _changeSet;

		[DataMember(Name = "summary", Order = 1)]
		public  string Summary
		{
			get
			{
				return _summary;
			}
			set
			{
				_summary = value;
			}
		}

		[DataMember(Name = "links", Order = 2)]
		public  com.ibm.team.repository.IAuditableHandle[] Links
		{
			get
			{
				return _links;
			}
			set
			{
				_links = value;
			}
		}

		[DataMember(Name = "changeSet", Order = 3)]
		public  IChangeSetHandle ChangeSet
		{
			get
			{
				return _changeSet;
			}
			set
			{
				_changeSet = value;
			}
		}

	}
}
