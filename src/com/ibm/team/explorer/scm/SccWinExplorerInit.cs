using com.ibm.team.explorer.initializer;
using com.ibm.team.explorer.scm.workitem;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.explorer.threading;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Readies the explorer's "Team" context menu, once per process: the explorer's preferences
    /// and mode of operation, the user interface language, and the registration of the menu
    /// contributions for the selected files. The context menu bridge may be the first object of
    /// the integration the explorer creates, so it does not rely on the package initializer.
    /// </summary>
    public sealed class SccWinExplorerInit
    {
        private static readonly object LockObject = new object();
        private static SccWinExplorerInit _defaultInstance;

        public static SccWinExplorerInit DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new SccWinExplorerInit();
                    }
                    return _defaultInstance;
                }
            }
        }

        private SccWinExplorerInit()
        {
            // The environment and the mode of operation (basic or advanced) from the preferences.
            var prefs = PrefsPackage.DefaultInstance;
            ThreadUtils.SetUILanguageFromPreferences();

            // Registers the team menu contributions for the selected files (once per process).
            var contributions = ScmWinExplorerWorkItemInitializer.DefaultInstance;
        }

        /// <summary>
        /// Hands the compare tool and settings chosen in the console to the compare operation (the
        /// desk band passes them on when the console stores them). Without a tool the compare
        /// operation gets no options and opens its own compare view.
        /// </summary>
        public void SetCompareEditor(IExternalCompareTool tool, IExternalCompareConfiguration configuration)
        {
            OpenCompareEditor.Options = tool == null ? null : new WinExplorerCompareOptions(tool, configuration);
        }
    }
}
