/*
 * Holds the view model and repository used to fetch the consolidated changes report, both fixed at
 * construction. It also holds the report itself, which starts null and can only be set from inside
 * this assembly.
 */
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ParmsGetConsolidatedChangesReport
	{
		public ChangeSummaryViewModel Model
		{
			get; private set;
		}
		public ITeamRepository Repository
		{
			get; private set;
		}
		public ScmConsolidatedChangesReport ConsolidatedChangesReport
		{
			internal set; get;
		}

		public ParmsGetConsolidatedChangesReport(ChangeSummaryViewModel model, ITeamRepository repository)
		{
			Model = model;
			Repository = repository;
			ConsolidatedChangesReport = null;
		}
	}
}
