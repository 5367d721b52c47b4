/*
 * Opens product help for a HelpPage and reads the product build ID. ShowRTCHelp prefers a local
 * help.exe under AssemblyUtils.HelpPath and starts it without a window. It passes the JRE path,
 * the UI language from GetLanguage and the topic path from GetHelpPage. When that executable is
 * absent, it opens a URL from GetHelpURL in the default browser instead. Setting HelpUrlPrefix
 * changes the browser address only for the WINDOWS_EXPLORER page. GetProductBuildID stands apart
 * and reads the first line of the build file.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System.IO;
    using System;
    using System.Windows.Controls;
    using System.Windows;
    using System.Diagnostics;
    using System.IO.Packaging;
    using System.Windows.Media;
    using System.Threading;
    using System.Runtime.CompilerServices;
    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.ui.resources;

    public static class ProductHelpUtil
    {
        /// <summary>
        /// Longest build ID kept; a longer first line is cut to this many characters.
        /// </summary>
        private const int BUILD_ID_LENGTH = 50;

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
            NONE
        };

        /// <summary>
        /// Base address for the browser fallback. GetHelpURL returns it unchanged for every page
        /// except WINDOWS_EXPLORER, and HelpUrlPrefix falls back to it when unset.
        /// </summary>
        private static string DefaultHelpPrefix = "http://help.example/infocenter/clmhelp/v4r0m4";

        /// <summary>
        /// The browser fallback is used only when the help path is empty or help.exe is missing. If
        /// starting the process throws, the error is traced and no help opens.
        /// </summary>
        public static void ShowRTCHelp(HelpPage page)
        {
            if (!string.IsNullOrEmpty(AssemblyUtils.HelpPath) && File.Exists(Path.Combine(AssemblyUtils.HelpPath, "help.exe")))
            {
                try
                {
                    Process helpProc = new Process();
                    helpProc.StartInfo.WorkingDirectory = AssemblyUtils.HelpPath;
                    helpProc.StartInfo.FileName = Path.Combine(AssemblyUtils.HelpPath, "help.exe");
                    // For the NONE page the topic is null, and String.Format writes it as an empty
                    // string.
                    helpProc.StartInfo.Arguments = string.Format("-vm \"{0}\" -nl {1} -topic {2}",
                        AssemblyUtils.JREBinPath, GetLanguage(), GetHelpPage(page));
                    helpProc.StartInfo.CreateNoWindow = true;
                    helpProc.StartInfo.UseShellExecute = false;
                    helpProc.Start();
                }
                catch (System.Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, ex.ToString());
                }
            }
            else
            {
                BrowserUtil.OpenInDefaultBrowser(GetHelpURL(page));
            }
        }

        public static String HelpToolTip
        {
            get { return UiUtilsResources.Help_ToolTip; }
        }

        public static ImageSource HelpIcon
        {
            get { return UiUtilsImageCollection.GetImageSource("info.gif"); }
        }

        /// <summary>
        /// Maps a page to its help topic path. NONE yields null, while MAIN_PAGE and any unlisted
        /// value fall to the getting-started topic.
        /// </summary>
        private static string GetHelpPage(HelpPage page)
        {
            switch (page)
            {
                case HelpPage.SEARCH:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_searching_for_repository_objects.html";
                case HelpPage.LOG_VIEW:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_rtc_debug_win.html";
                case HelpPage.TAN:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_jazz_source_control.html";
                case HelpPage.PENDING_CHANGES:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_managing_change_sets.html";
                case HelpPage.HISTORY:
                    return "/com.ibm.team.concert.dotnet.doc/topics/t_exploring_the_history_of_components_and_fles.html";
                case HelpPage.BUILD:
                    return "/com.ibm.team.concert.dotnet.doc/topics/t_view_build_results.html";
                case HelpPage.WORKITEMS:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_workitems.html";
                case HelpPage.RFB:
                    return "/com.ibm.team.concert.dotnet.doc/topics/t_viewing_files_in_the_repository.html";
                case HelpPage.CHANGE_EXPLORER:
                    return "/com.ibm.team.concert.dotnet.doc/topics/t_using_changeexplorer_to_view_changes_ofa_change_set.html";
                case HelpPage.TEAM_ADVISOR:
                    return "/com.ibm.team.concert.dotnet.doc/topics/t_working_on_and_resolving_workitems.html";
                case HelpPage.SANDBOX_EXPLORER:
                    return "com.ibm.team.concert.dotnet.doc/topics/c_sandbox_explorer.html";
                case HelpPage.NONE:
                    return null;
                case HelpPage.CLIENT_SERVER_CONNECTION_ERROR:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                case HelpPage.WINDOWS_EXPLORER:
                    return "/com.ibm.team.scm.doc/topics/t_scm_shell_intro.html";
                default:
                    return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
            }
        }


        private static string helpUrlPrefix;
        /// <summary>
        /// A null or empty value reverts to DefaultHelpPrefix.
        /// </summary>
        public static string HelpUrlPrefix
        {
            get { return !String.IsNullOrEmpty(helpUrlPrefix) ? helpUrlPrefix : DefaultHelpPrefix; }
            set { helpUrlPrefix = value; }
        }


        /// <summary>
        /// Only WINDOWS_EXPLORER builds a topic URL, in the form prefix/topic/path; every other
        /// page opens the default address with no topic.
        /// </summary>
        private static string GetHelpURL(HelpPage page)
        {
            switch (page)
            {
                case HelpPage.WINDOWS_EXPLORER:
                    return String.Format("{0}/topic/{1}", HelpUrlPrefix, "com.ibm.team.scm.doc/topics/t_scm_shell_intro.html");
                default:
                    return DefaultHelpPrefix;
            }
        }

        private static string GetLanguage()
        {
            // Turns a UI culture name such as en-US into en_US for the -nl argument.
            return System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Replace('-', '_');
        }

        /// <summary>
        /// Both outputs start empty and stay empty when the build file is missing or its first line
        /// is empty.
        /// </summary>
        public static void GetProductBuildID(out string productVersion, out string productBuildID)
        {
            productBuildID = string.Empty;
            productVersion = string.Empty;

            string buildLocation = EnvironmentUtil.GetBuildFileLocation();
            if (!string.IsNullOrEmpty(buildLocation) && File.Exists(buildLocation))
            {
                StreamReader reader = new StreamReader(buildLocation);
                string content = reader.ReadLine();
                if (!string.IsNullOrEmpty(content))
                {
                    // Handle build name bigger than BUILD_ID_LENGTH
                    if (content.Length > BUILD_ID_LENGTH)
                    {
                        content = content.Substring(0, BUILD_ID_LENGTH);
                    }
                    productBuildID = content;
                }
                reader.Close();
            }

            if (!string.IsNullOrEmpty(productBuildID) && productBuildID.IndexOf('_') != -1)
            {
                // The version is the text between the first character and the first underscore, so
                // Xabc_123 gives abc. Without an underscore the version stays empty.
                productVersion = productBuildID.Substring(1, productBuildID.IndexOf('_') - 1);
            }
        }
    }
}
