/*
 * Exposes the localized help texts and labels for the advanced and basic modes, copied from the
 * resource class once, when the type initializes.
 */
using com.ibm.team.foundation.ui.explorer.resources;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    public class ModeHelpMessages
    {
        
        public static string EXPLAIN_ADVANCED_MODE = UiUtils_WinExplorerResources.Help_Advanced_Mode;
        public static string EXPLAIN_BASIC_MODE = UiUtils_WinExplorerResources.Help_Basic_Mode;
        public static string ADVANCED_MODE = UiUtils_WinExplorerResources.Advanced_Mode;
        public static string BASIC_MODE = UiUtils_WinExplorerResources.Basic_Mode;
    }
}
