/*
 * Resolves install folders from the client's install registry and reads on/off flags from
 * environment variables. The two folder paths are looked up once and then kept in static fields.
 * The build-id file path is built on top of the cached bin folder. The test-mode flag is read from
 * the user-level variable. The other three flags are read from the process environment on every
 * access, so a change during the run is picked up.
 */
using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.IO;
namespace com.ibm.team.foundation.core
{
    public class EnvironmentUtil
    {
        private const string buildFileName = "buildid.txt";
        private const string TEST_MODE = "REUSE_WEB_UI_TEST";

        /// <summary>
        /// A null registry value is looked up again on the next call, but an empty string stays
        /// cached.
        /// </summary>
        private static string tpLocation = null;
        /// <summary>
        /// Unlike tpLocation, an empty value also counts as unresolved and is looked up again.
        /// </summary>
        private static string binLocation = null;

        public static String Get3rdPartyFolderLocation()
        {
            if (tpLocation != null)
                return tpLocation;

            tpLocation = ClientEnvironment.CurrentApplicationInstallRegistry.ThirdPartyFolderPath;
            return tpLocation;
        }

        public static String GetBinFolderLocation()
        {
            if (!String.IsNullOrEmpty(binLocation))
                return binLocation;

            binLocation = ClientEnvironment.CurrentApplicationInstallRegistry.InstallBinPath;
            return binLocation;
        }

        public static bool GetTestMode()
        {
            try
            {
                // The User target reads the stored per-user variable, not this process's copy, so
                // a value set only inside this process is not seen.
                string testMode = Environment.GetEnvironmentVariable(EnvironmentUtil.TEST_MODE, System.EnvironmentVariableTarget.User);
                // Only "true" in any letter case turns test mode on; "1", "yes" or a missing
                // variable give false.
                if (!String.IsNullOrEmpty(testMode) && testMode.Equals("true", StringComparison.OrdinalIgnoreCase))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, "REUSE_WEB_UI_TEST not set");
                return false;
            }
        }
        
        public static String GetBuildFileLocation()
        {
            String binLoc = GetBinFolderLocation();
            // With bin folder "bin", this gives "bin" joined to buildid.txt by the path separator;
            // a null or empty bin folder is returned unchanged.
            if (!String.IsNullOrEmpty(binLoc))
                binLoc = Path.Combine(binLoc, buildFileName);

            return binLoc;
        }

        public static string GetRelativeApplicationDirectory()
        {
            return ClientEnvironment.CurrentApplicationPreferencesStore.ApplicationDataFolder;
        }

        /// <summary>
        /// Temporary solution for 4.204 (and up), till we resolve the 4.2 isuee with managing extensions.
        /// </summary>
        public static bool EnableShareFile
        {
            get
            {
                try
                {
                    var valueString = Environment.GetEnvironmentVariable("RTC_NET_ENABLE_SHARE_FILE");
                    bool value;
                    // TryParse accepts "true" or "false" in any case, even with surrounding
                    // spaces; null, "1" or other text fails, so the flag stays false.
                    if (Boolean.TryParse(valueString, out value))
                    {
                        return value;
                    }
                }
                catch { }
                return false;
            }
        }

        public static bool OpenGraphicalBaselineInternally
        {
            get
            {
                try
                {
                    var valueString = Environment.GetEnvironmentVariable("RTC_NET_OPEN_HISTORY_GRAPH_INTERNALLY");
                    // Parsed the same way as EnableShareFile, so anything but a true/false word
                    // leaves the flag off.
                    bool value;
                    if (Boolean.TryParse(valueString, out value))
                    {
                        return value;
                    }
                }
                catch { }

                return false;
            }
        }

        public static bool ShowExceptionDetails
        {
            get
            {
                try
                {
                    var valueString = Environment.GetEnvironmentVariable("RTC_NET_EXCEPTION_DETAILS");
                    bool value;
                    if (Boolean.TryParse(valueString, out value))
                    {
                        return value;
                    }
                }
                catch { }
                return false;
            }
        }
    }
}
