/*
 * Carries the view model for parsing the consolidated changes report, plus the parse result, which
 * starts null and can only be set inside this assembly.
 */
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ParmsParseConsolidatedChangesReport
	{
		public ChangeSummaryViewModel Model
		{
			get; private set;
		}
		public ConsolidatedChangeSetsParseResult ConsolidatedChangesParseResult
		{
			internal set; get;
		}

		public ParmsParseConsolidatedChangesReport(ChangeSummaryViewModel model)
		{
			Model = model;
			ConsolidatedChangesParseResult = null;
		}
	}
}
