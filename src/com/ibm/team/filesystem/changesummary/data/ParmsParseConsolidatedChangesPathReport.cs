/*
 * Carries the view model for parsing path reports, plus a success flag that starts false and can
 * only be set inside the assembly.
 */
using com.ibm.team.filesystem.changesummary.view;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ParmsParseConsolidatedChangesPathReport
	{
		public ChangeSummaryViewModel Model
		{
			get; private set;
		}
		public bool Result 
		{
			internal set; get;
		}

		public ParmsParseConsolidatedChangesPathReport(ChangeSummaryViewModel model)
		{
			Model = model;
			Result = false;
		}
	}
}
