/*
 * Holds one approval type's ID, label and icon URI, set by the constructor and read-only outside.
 */
using System;

namespace com.ibm.team.workitem.ui.editors.data
{
	public class ApprovalType
	{
		public String TypeId { get; private set; }
		public String Label { get; private set; }
		public Uri IconUrl { get; private set; }

		public ApprovalType(String id, String label, Uri icon)
		{
			TypeId = id;
			Label = label;
			IconUrl = icon;
		}
	}
}
