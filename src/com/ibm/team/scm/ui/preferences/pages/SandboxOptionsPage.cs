using System.Runtime.InteropServices;
using com.ibm.team.foundation.preference.pages;
using com.ibm.team.scm.ui.preferences.ui;

namespace com.ibm.team.scm.ui.preferences.pages
{
    /// <summary>
    /// Sandbox preferences page. The page stores nothing itself: its control reads and writes
    /// ScmPreferences.Instance.
    /// </summary>
    [Guid("EDBB388A-A394-40E4-829C-8E283A30BC97")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class SandboxOptionsPage : TeamConcertOptionPage
    {
        public SandboxOptionsPage() : base(typeof(SandboxOptionUI))
        {
        }
    }
}
