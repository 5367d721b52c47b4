/*
 * Query for baselines in one repository, either by explicit item IDs or through component,
 * workspace, name, author and creation-time filters, with paging through start and max.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines")]
	public class ParmsGetBaselines : IValidatingParameterWrapper
	{
		public string repositoryUrl = null;
		public string[] baselineItemIds = null;
		public string componentItemId = null;
		public string workspaceItemId = null;
		/// <summary>
		/// start is a long while max is an int; null leaves either unset.
		/// </summary>
		public System.Nullable<long> start = null;
		public System.Nullable<int> max = null;
		/// <summary>
		/// refresh is a plain bool defaulting to false, unlike the nullable fields around it.
		/// </summary>
		public bool refresh = false;
		public string baselineNameFilter = null;
		/// <summary>
		/// Both time bounds are nullable, so either can be left unset.
		/// </summary>
		public System.Nullable<long> createdAfterTimestamp = null;
		public System.Nullable<long> createdBeforeTimestamp = null;
		public string authorContributorItemId = null;
	}
}
