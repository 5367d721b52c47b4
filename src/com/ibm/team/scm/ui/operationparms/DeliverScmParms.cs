/*
 * Carries deliver settings as an immutable pair: whether to warn about extra files, and how
 * pending changes are treated before delivering.
 */
using System.Diagnostics.Contracts;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.scm.ui.operationparms
{
	public sealed class DeliverScmParms
	{
		public enum PendingChangesOption
		{	CheckinBeforeDeliver, DontCheckin, UseDefault }

		public readonly bool WarnForExtraFiles;
		public readonly PendingChangesOption DeliverPendingChangesOption;
		
		/// <summary>
		/// Values are stored unchecked, and the readonly fields keep them fixed once constructed.
		/// </summary>
		public DeliverScmParms(bool warnForExtraFiles, PendingChangesOption deliverPendingChangesOption)
		{
			WarnForExtraFiles = warnForExtraFiles;
			DeliverPendingChangesOption = deliverPendingChangesOption;
		}
	}
}
