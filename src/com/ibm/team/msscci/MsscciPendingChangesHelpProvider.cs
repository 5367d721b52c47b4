using com.ibm.team.filesystem.ui;
using com.ibm.team.msscci.common.util;

namespace com.ibm.team.msscci
{
    /// <summary>
    /// Help of the pending changes window the MS-SCCI provider opens.
    /// </summary>
    public class MsscciPendingChangesHelpProvider : IPendingChangesHelpProvider
    {
        public static readonly MsscciPendingChangesHelpProvider Instance = new MsscciPendingChangesHelpProvider();

        public void NavigateToHelp()
        {
            HelpUtil.ShowPCHelp();
        }
    }
}
