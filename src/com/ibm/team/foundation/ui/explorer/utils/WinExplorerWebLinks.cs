/*
 * Holds the web addresses that the explorer integration opens for help, the user guide, new work
 * items and the forums.
 */
using com.ibm.team.foundation.core.utils;
using System.Globalization;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    public class WinExplorerWebLinks
    {
        /// <summary>
        /// Rebuilt on each read from the current UI culture name, so under en-US that name forms
        /// one path segment; the other links are fixed constants.
        /// </summary>
        public static string HELP_LINK
        {
            get
            {
                return "http://docs.example/support/knowledgecenter/" + 
                    CultureInfo.CurrentUICulture.Name + "/scm/topics/t_scm_shell_intro.html";
            }
        }

        public const string USERGUIDE_LINK = "https://community.example/wiki/bin/view/Main/WindowsExplorerIntegrationUsageGuide";
        public const string NEWWORKITEM_LINK = "https://community.example/web/projects/Rational%20Team%20Concert#action=workitem.newWorkItem";
        public const string FORUMS_LINK = "http://community.example/forums";
 
    }
}
