using System.Runtime.InteropServices;
using com.ibm.team.foundation.preference.pages;
using com.ibm.team.scm.ui.preferences.ui;

namespace com.ibm.team.scm.ui.preferences.pages
{
    /// <summary>
    /// Source control preferences page (pending changes, links, refresh, change set size). The
    /// page stores nothing itself: its control reads and writes ScmPreferences.Instance.
    /// </summary>
    [Guid("84EBE9DB-A7CE-44AE-BFB2-7166A573068C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class SourceControlOptionPage : TeamConcertOptionPage
    {
        public SourceControlOptionPage() : base(typeof(SourceControlOptionUI))
        {
        }
    }
}
