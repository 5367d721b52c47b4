/*
 * Holds one approval state's ID, label and icon URI, set by the constructor and read-only outside.
 */
using System;

namespace com.ibm.team.workitem.ui.editors.data
{
	public class ApprovalState
	{
		public String StateId { get; private set; }
		public String Label { get; private set; }
		public Uri IconUrl { get; private set; }

		public ApprovalState(String id, String label, Uri icon)
		{
			StateId = id;
			Label = label;
			IconUrl = icon;
		}
	}
}
