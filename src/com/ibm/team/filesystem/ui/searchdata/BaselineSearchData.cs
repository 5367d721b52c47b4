/*
 * Runs a baseline search against a repository and fills an observable collection with view objects
 * for the baselines found. Compute first turns the stored search criteria into query strings. It
 * then runs an item query for baseline item ids and fetches the full baseline records for those
 * ids. Each record becomes a BaselineViewObject in SearchEntries. The collection is cleared and
 * refilled only when the second fetch returns records, so earlier results stay in place otherwise.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.ui.searchdata
{
	public class BaselineSearchData : ISearchInput
	{
		/// <summary>
		/// Shared with callers through SearchEntries; GetBaselines clears it and adds to it, so
		/// readers see the same instance across searches.
		/// </summary>
		private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();
		private readonly ParmsBaselineSearchCriteria searchCriteria;
		private readonly ITeamRepository repository;
		private readonly string id;

		
		public BaselineSearchData(string id, ParmsBaselineSearchCriteria searchCriteria, ITeamRepository repository)
		{
			this.id = id;
			this.searchCriteria = searchCriteria;
			this.repository = repository;
		}
		
		public string Description
		{
			get {
				return id;
			}
		}
		
		public ObservableCollection<ISearchResultObject> SearchEntries
		{
			get {
				return resultCollection;
			}
		}
		
		public void Compute(IProgressMonitor topMonitor)
		{
			// The whole 100 units of this monitor are handed to GetBaselines, which splits its own
			// work further.
			IProgressMonitor theMonitor = ProgressMonitorUtil.BeginWork(topMonitor, FilesystemUILibraryResources.FetchingBaselines, 100);
			GetBaselines(new SubProgressMonitor(theMonitor, 100));
			theMonitor.Done();
		}
			
		private void GetBaselines(IProgressMonitor monitor) 
		{
			// The item query below gets a 25-unit child of the incoming monitor, and the baseline
			// fetch gets a 75-unit child of this one.
			IProgressMonitor theMonitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingBaselines, 100);
			try
			{
				// A missing or negative length gives a maxResultSize of 0; for example, length -5
				// yields 0 and length 20 yields 20.
				ParmsRunQuery parms = new ParmsRunQuery()
				{
					criteria = GetSearchCriteria(searchCriteria).ToArray(),
					resultType = typeof(Baseline).FullName,
					maxResultSize = searchCriteria.length.HasValue && searchCriteria.length.Value >= 0 ? searchCriteria.length.Value : 0
				};
				ScmItemQueryResult result1 = ScmClient.DefaultInstance.RunQuery(repository, parms, new SubProgressMonitor(monitor, 25));
				GetBaselinesDTO result2 = null;
				ParmsGetBaselines result2Parms = new ParmsGetBaselines();
				// With no items, the second fetch is skipped and result2 stays null, so the
				// collection below is left as it was.
				if (result1.Items != null) {
					result2Parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
					result2Parms.baselineItemIds = GetBaselineItemIdsHelper(result1).ToArray();
					result2 = FilesystemClient.DefaultInstance.GetBaselines(result2Parms, new SubProgressMonitor(theMonitor, 75));
				}
				if (result2 != null && result2.BaselinesInRepository != null) {
					resultCollection.Clear();
					// Walks the array from the end, so the collection holds the records in reverse
					// order: records A, B, C are added as C, B, A.
					for (int i = result2.BaselinesInRepository.Length - 1; i >= 0; i--) {
						BaselineDTO baselineDTO = result2.BaselinesInRepository[i];
						BaselineViewObject baselineVO = CreateBaselineViewObject(baselineDTO);
						resultCollection.Add(baselineVO);
					}
				}
			}
			finally
			{
				theMonitor.Done();
			}
		}

		private BaselineViewObject CreateBaselineViewObject(BaselineDTO baselineDTO)
		{
			// The component wrapper is built from the same DTO, giving the view object a parent
			// without another server call.
			ComponentWrapper parentComponentWrapper = new ComponentWrapper(repository.ConnectionInfo.RepositoryURI,
				baselineDTO.ComponentItemId, baselineDTO.ComponentName, null, baselineDTO);
			BaselineViewObject baselineVO = new BaselineViewObject(baselineDTO, parentComponentWrapper, repository.ConnectionInfo.RepositoryURI)
			{
				BaselineId = baselineDTO.Id,
				BaselineName = baselineDTO.Name,
				itemId = baselineDTO.ItemId,
				Component = baselineDTO.ComponentName,
				Description = baselineDTO.Comment,
				Creator = baselineDTO.CreatorContributorName,
				DateModified = baselineDTO.ModifiedDate,
				AddedBy = baselineDTO.ModifierContributorName,
				DateAdded = baselineDTO.CreationDate,
				baselineItem =
					new Baseline()
					{
						Name = baselineDTO.Name,
						Comment = baselineDTO.Comment,
						Id = baselineDTO.Id,
						Creator = new Contributor() {Name = baselineDTO.CreatorContributorName},
						CreationDate = (baselineDTO.CreationDate.ToString()),
						NormalizedName = baselineDTO.Name,
					}
			};
			return baselineVO;
		}
		
		private List<string> GetBaselineItemIdsHelper(ScmItemQueryResult result1) {
			List<string> result = new List<string>();
			// The foreach casts each item to ScmBaseline, so the query result must hold baseline
			// items only.
			foreach (ScmBaseline scmBaseline in result1.Items)
				result.Add(scmBaseline.ItemId);
			return result;
		}
		
		
		/// <summary>
		/// Each filter is a string made of a key and a colon, optionally followed by a newline and
		/// a value; criteria that are unset add nothing, so empty criteria give an empty array.
		/// </summary>
		private List<string> GetSearchCriteria(ParmsBaselineSearchCriteria searchCriteria)
		{			
			List<string> filterCriteria = new List<string>();
			if (!string.IsNullOrEmpty(searchCriteria.name))
				filterCriteria.Add(GetNameCriteriaAsString(searchCriteria.name, searchCriteria.nameIgnoreCase));
			if (searchCriteria.componentItemId != null)
				filterCriteria.Add("Component:"+searchCriteria.componentItemId);
			if (searchCriteria.authorContributorItemId != null)
				filterCriteria.Add("Creator:"+searchCriteria.authorContributorItemId);
			if (searchCriteria.modifiedBeforeTimestamp.HasValue || searchCriteria.modifiedAfterTimestamp.HasValue)
				filterCriteria.Add(GetDateRangeCriteriaAsString(searchCriteria.modifiedBeforeTimestamp,
					searchCriteria.modifiedAfterTimestamp));
			if (searchCriteria.customAttributes != null)
				filterCriteria.AddRange(GetCustomAttributesAsString(searchCriteria.customAttributes));
			return filterCriteria;
		}
		
		private string GetNameCriteriaAsString(string name, bool ignoreCase) {
			string searchString = null;
			if (!string.IsNullOrEmpty(name))
			{
				string type;
				if (ignoreCase)
					type = "partial ignorecase";
				else
					type = "partial";
				// For example, name "rel" with ignoreCase set gives "Name:partial
				// ignorecase\nrel".
				searchString = "Name:" + type + "\n" + name;
			}
			return searchString;
		}
		
		private string GetDateRangeCriteriaAsString(long? modifiedBefore, long? modifiedAfter)
		{
			// The after bound comes first and a missing side is left empty; after = 100 with no
			// before gives "DateRange:100\n".
			return "DateRange:" + (modifiedAfter.HasValue ? modifiedAfter.Value.ToString() : string.Empty)
				+ "\n" + (modifiedBefore.HasValue ? modifiedBefore.Value.ToString() : string.Empty);
		}
		
		private List<string> GetCustomAttributesAsString(ScmCustomAttributeFilter[] customAttributes)
		{
			List<string> retList = new List<string>();
			foreach (ScmCustomAttributeFilter customAttribute in customAttributes)
				retList.Add(GetCriteriaString(customAttribute));
			return retList;
		}
		
		private string GetCriteriaString(ScmCustomAttributeFilter filter)
		{
			// An attribute with no string value is sent as its name alone, with no newline.
			if(string.IsNullOrEmpty(filter.StringValue))
				return "CustomAttribute:"+filter.Name;
			return "CustomAttribute:"+filter.Name+"\n"+filter.StringValue;
		}
	}
}
