/*
 * Opens product help for a HelpPage and exposes the help icon, the tooltip and the product build
 * identifiers. ShowRTCHelp starts help.exe when a help path is configured and that program exists
 * there. It passes the JRE path, the UI language and a topic path from GetHelpPage. Otherwise it
 * opens a web address from GetHelpURL in the default browser. GetProductBuildID reads a build
 * identifier from the first line of a build file and derives a version from it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;
using System.Globalization;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.util
{
    public static class ProductHelpUtil
    {  
        // Production  version
        private static string DefaultHelpPrefix = "http://help.example/support/knowledgecenter/SSYMRC_6.0.4";

        public enum HelpPage
        {
            MAIN_PAGE,
            LOG_VIEW,
            TAN,
            SEARCH,
            BUILD,
            WORKITEMS,
            SANDBOX_EXPLORER,
            PENDING_CHANGES,
            RFB,
            HISTORY,
            CHANGE_EXPLORER,
            TEAM_ADVISOR,
            CLIENT_SERVER_CONNECTION_ERROR,
            WINDOWS_EXPLORER,
            JAZZHUB,
            NONE,
            // Pages without a topic of their own open the getting started topic.
            COLLAB_SOURCE_TO_PROJ_AREA,
            ChangeSummaryView,
            SnowOwlChat,
            Troubleshooting_ScriptingRTC_MessageCodes_MessageCodes,

            // Other spellings callers use for the pages above.
            HelpMain = MAIN_PAGE,
            rtcdebugview = LOG_VIEW,
            PendingChanges = PENDING_CHANGES,
            TeamAdvisor = TEAM_ADVISOR,
            TEAM_FOUNDATION_HELP = MAIN_PAGE,
            TEAM_ARTIFACTS_SCREEN = TAN,
            BUILD_RESULTS_LIST_VIEW = BUILD,
            WORKITEM_ERROR_MESSAGES_ID = WORKITEMS,
            CHANGE_SETS = PENDING_CHANGES,
            SCMOpenWorkspace = SANDBOX_EXPLORER,
            TEAM_PROJECT_EXPLORER_CHANGE_MANAGEMENT_OTHER_VIEWS = HISTORY,
            CommunicationFailure = CLIENT_SERVER_CONNECTION_ERROR
        };

        /// <summary>
        /// The language comes from the current UI culture with '-' replaced by '_', so en-US is
        /// passed as en_US. A failure to start the process is only traced, and the browser is not
        /// tried instead.
        /// </summary>
        public static void ShowRTCHelp(HelpPage page)
        {
            if (!string.IsNullOrEmpty(AssemblyUtils.HelpPath) && File.Exists(Path.Combine(AssemblyUtils.HelpPath, "help.exe")))
            {
                try
                {
                    Process process = new Process();
                    process.StartInfo.WorkingDirectory = AssemblyUtils.HelpPath;
                    process.StartInfo.FileName = Path.Combine(AssemblyUtils.HelpPath, "help.exe");
                    // The JRE path is quoted so that a path with spaces stays one argument. For
                    // NONE, GetHelpPage returns null, which string.Format writes as nothing after
                    // -topic.
                    process.StartInfo.Arguments = string.Format(@"-vm ""{0}"" -nl {1} -topic {2}", AssemblyUtils.JREBinPath, GetLanguage(), GetHelpPage(page));
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                }
                catch (Exception exception)
                {
                    RTCTrace.Msg(TraceLevel.Error, exception.ToString());
                }
            }
            else
            {
                // The browser address depends only on the page; no language is passed to it.
                BrowserUtil.OpenInDefaultBrowser(GetHelpURL(page));
            }
        }

        public static string HelpToolTip
        {
            get
            {
                return UiUtilsResources.Help_ToolTip;
            }
        }

        public static ImageSource HelpIcon
        {
            get
            {
                return (UiUtilsImageCollection.GetImageSource("info.gif"));
                
            }
        }

        /// <summary>
        /// Maps a page to a topic path inside the help content. NONE gives null. Every page without
        /// its own case, including those listed after NONE, gives the getting-started topic.
        /// </summary>
        private static string GetHelpPage(HelpPage page)
        {
            switch (page)
            {
                case HelpPage.MAIN_PAGE:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                case HelpPage.SEARCH:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_searching_for_repository_objects.html";
                case HelpPage.LOG_VIEW:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_rtc_debug_win.html";
                case HelpPage.TAN:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_jazz_source_control.html";
                case HelpPage.PENDING_CHANGES:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_managing_change_sets.html";
                case HelpPage.HISTORY:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/t_exploring_the_history_of_components_and_fles.html";
                case HelpPage.BUILD:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/t_view_build_results.html";
                case HelpPage.WORKITEMS:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_workitems.html";
                case HelpPage.RFB:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/t_viewing_files_in_the_repository.html";
                case HelpPage.CHANGE_EXPLORER:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/t_using_changeexplorer_to_view_changes_ofa_change_set.html";
                case HelpPage.TEAM_ADVISOR:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/t_working_on_and_resolving_workitems.html";
                case HelpPage.SANDBOX_EXPLORER:
                    return @"com.ibm.team.concert.dotnet.doc/topics/c_sandbox_explorer.html";
                case HelpPage.NONE:
                    return null;
                case HelpPage.CLIENT_SERVER_CONNECTION_ERROR:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                case HelpPage.WINDOWS_EXPLORER:
                    return @"/com.ibm.team.scm.doc/topics/t_scm_shell_intro.html";
                case HelpPage.JAZZHUB:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                default:
                    return @"/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
            }
        }

        /// <summary>
        /// Help URL prefix used by the product
        /// </summary>
        public static string HelpUrlPrefix
        {
            get
            {
                // An unset or empty override falls back to DefaultHelpPrefix, so setting null or
                // an empty string restores the default.
                if (!string.IsNullOrEmpty(helpUrlPrefix))
                {
                    return helpUrlPrefix;
                }
                return DefaultHelpPrefix;
            }
            set
            {
                helpUrlPrefix = value;
            }
        }

        private static string helpUrlPrefix;

        /// <summary>
        /// Only WINDOWS_EXPLORER gets a topic address, built from HelpUrlPrefix, "/topic/" and the
        /// topic path. Every other page opens DefaultHelpPrefix itself.
        /// </summary>
        private static string GetHelpURL(HelpPage page)
        {
            switch (page)
            {
                case HelpPage.WINDOWS_EXPLORER:
                    return String.Format("{0}/topic/{1}", HelpUrlPrefix, @"com.ibm.team.scm.doc/topics/t_scm_shell_intro.html");

                default:
                    return DefaultHelpPrefix;
            }
        }

        private static string GetLanguage()
        {
            // The invariant culture has an empty name, which gives an empty language argument.
            return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
        }

        /// <summary>
        /// The maximum number of characters kept from the build file's first line.
        /// </summary>
        private const int BUILD_ID_LENGTH = 50 ;

        /// <summary>
        /// Only the first line of the build file is read. Both outputs start empty and stay empty
        /// when the file location is empty, the file does not exist or its first line is empty.
        /// </summary>
        public static void GetProductBuildID ( out string productVersion, out string productBuildID )
        {
            productBuildID = string.Empty;
            productVersion = string.Empty ; 
            string buildFile = EnvironmentUtil.GetBuildFileLocation();

            if( !string.IsNullOrEmpty( buildFile ) && File.Exists( buildFile ) )
            {
                StreamReader reader = new StreamReader( buildFile );
                string buildText = reader.ReadLine();
                if ( !string.IsNullOrEmpty( buildText ) )
                {
                    // A longer line is cut to its first 50 characters, so the version below is
                    // taken from the truncated text.
                    if( buildText.Length > BUILD_ID_LENGTH )
                    {
                        buildText = buildText.Substring( 0 , BUILD_ID_LENGTH );
                    }
                    productBuildID = buildText;
                }

                reader.Close();
            }

            if( !string.IsNullOrEmpty( productBuildID ) && productBuildID.IndexOf( '_' ) != -1 )
            {
                // The version is the text from the second character up to the first underscore.
                // For X12_3 the underscore is at index 3, so Substring(1, 2) gives 12. An ID
                // without an underscore leaves the version empty.
                productVersion = productBuildID.Substring(1, productBuildID.IndexOf('_') - 1);
            }
        }
    }
}
