using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.dilemmas
{
    /// <summary>
    /// Asks the user how to proceed when there are unresolved changes.
    /// </summary>
    public delegate MessageBoxResult AskOnUnresolvedChanges(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos);
}
