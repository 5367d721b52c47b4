/*
 * Bundles two callbacks, each shown a set of unresolved file sync infos and returning a message
 * box answer: one for unresolved changes that already exist, one for new ones.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using System.Windows;

namespace com.ibm.team.scm.ui.dilemmas
{
	public delegate MessageBoxResult AskOnExistingUnresolvedChanges(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos);
	/// <summary>
	/// Same signature as the type above but a distinct type, so an instance of one can't be
	/// assigned to a field of the other.
	/// </summary>
	public delegate MessageBoxResult AskOnNewUnresolvedChanges(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos);

	public sealed class UnresolvedChangesDilemma
	{
		public readonly AskOnExistingUnresolvedChanges ExistingUnresolvedChangesAction;
		public readonly AskOnNewUnresolvedChanges NewUnresolvedChangesAction;

		public UnresolvedChangesDilemma(AskOnExistingUnresolvedChanges existingUnresolvedAction, AskOnNewUnresolvedChanges newUnresolvedAction)
		{
			ExistingUnresolvedChangesAction = existingUnresolvedAction;
			NewUnresolvedChangesAction = newUnresolvedAction;
		}
	}
}
