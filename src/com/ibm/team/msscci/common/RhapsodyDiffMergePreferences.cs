using System;
using System.Linq;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common;
using Microsoft.Win32;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.IO;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    public class RhapsodyDiffMergePreferences : IComparetoolPreferences
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool SupportsCompare { get; set; }

        /// <summary>
        /// Both the two-way and three-way executable properties read and write this one field;
        /// setting either one changes both.
        /// </summary>
        private string m_sRhapsodyDiffMergeToolPath;

        public string TwoWayCompareExecutable 
        {
            get
            {
                // When the path is empty or null, the registry is searched again on every read
                // until a non-empty value is stored.
                if (string.IsNullOrEmpty(m_sRhapsodyDiffMergeToolPath))
                {
                    m_sRhapsodyDiffMergeToolPath = GetDiffMergeToolPath();
                }
               return m_sRhapsodyDiffMergeToolPath; 
            }
            set { m_sRhapsodyDiffMergeToolPath = value;}
        }

        public string TwoWayLocalArgs { get; set; }

        public string TwoWayRemoteArgs { get; set; }

        public bool SupportsThreeWayCompare { get; set; }

        public string ThreeWayCompareExecutable
        {
            get
            {
                if (string.IsNullOrEmpty(m_sRhapsodyDiffMergeToolPath))
                {
                    m_sRhapsodyDiffMergeToolPath = GetDiffMergeToolPath();
                }
                return m_sRhapsodyDiffMergeToolPath;
            }
            set { m_sRhapsodyDiffMergeToolPath = value; }
        }

        public string ThreeWayCompareArgs { get; set; }

        private const bool DEFAULT_SUPPORTS_COMPARE = true;
        /// <summary>
        /// This path is used only when no install folder is found in the registry, and it is also
        /// what the IsDefault checks compare against.
        /// </summary>
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\Rational\\Rhapsody\\7.5\\DiffMerge.exe";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\"";
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\IBM\\Rational\\Rhapsody\\7.5\\DiffMerge.exe";
        /// <summary>
        /// The ancestor is passed with -base ahead of the two compared files; no merge output path
        /// is passed.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "-base \"${ancestorFilePath}\" \"${file1Path}\" \"${file2Path}\"";

        /// <summary>
        /// A method to set the tool defaults
        /// </summary>
        public void SetDefault()
        {
            Name = "IBM Rational Rhapsody DiffMerge";
            DisplayName = Name;
            SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
            // The registry is read once, and the same path goes to both executables; because they
            // share one field, the second assignment writes the same value again.
            String sExePath = GetDiffMergeToolPath();
            TwoWayCompareExecutable = sExePath;
            TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;
            SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
            ThreeWayCompareExecutable = sExePath;
            ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS; 
        }

        /// <summary>
        /// Building an instance reads the registry through SetDefault.
        /// </summary>
        public RhapsodyDiffMergePreferences()
            : base()
        {
            SetDefault();
        }

        /// <summary>
        /// Method to get Rhapsody Diff Merge Tool Path from Registry
        /// </summary>
        /// <returns>Path to Rhapsody Diff Merge Tool</returns>
        public static String GetDiffMergeToolPath()
        {
            RegistryKey key = null;
            RegistryKey keyServerApp = null;
            String sInstallPath = null;
            String sDiffMergeExePath = null;
            double dVer = 0;
            String sVerKey = null;
            try
            {
                // OpenSubKey returns null if the key is absent; the next line then throws, the
                // catch block logs the error, and the method falls back to the default path.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Telelogic\\Rhapsody");
                String[] versionKeys = key.GetSubKeyNames();
                // The latest version will have the largest version #, so compare and get highest version #
                for (int i = 0; versionKeys != null && i < versionKeys.Length; i++)
                {
                    double dKeyVer = 0;
                    // double.TryParse uses the current culture, so whether "7.5" parses depends on
                    // that culture's decimal separator.
                    if (double.TryParse(versionKeys[i], out dKeyVer))
                    {
                        if (dKeyVer > dVer)
                        {
                            dVer = dKeyVer;
                            sVerKey = versionKeys[i];
                        }
                    }
                }
                // When dVer is still 0, no usable version key was found, so sVerKey is null and no
                // subkey is opened.
                if (dVer > 0)
                {
                    keyServerApp = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Telelogic\\Rhapsody\\" + sVerKey);
                    // If the InstallationDirectory value is missing, sInstallPath stays null and
                    // the default path is used.
                    object objInstallPath = keyServerApp.GetValue("InstallationDirectory");
                    if (objInstallPath != null)
                    {
                        sInstallPath = objInstallPath.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while checking for Rhapsody installation");
                RTCTrace.Exception(ex);
            }
            finally
            {
                // Both keys are closed here whether or not the lookup threw; either one can be
                // null if the lookup stopped early.
                if (key != null)
                    key.Close();
                if (keyServerApp != null)
                    keyServerApp.Close();
            }
            if (!string.IsNullOrEmpty(sInstallPath))
            {
                sDiffMergeExePath = sInstallPath;
                // A separator is added only when the folder lacks a trailing backslash. For
                // example, "C:\R" becomes "C:\R\DiffMerge.exe".
                if (!sInstallPath.EndsWith("\\"))
                {
                    sDiffMergeExePath += "\\";
                }
                sDiffMergeExePath += "DiffMerge.exe";
                RTCTrace.Msg(TraceLevel.Info, "Rhapsody Installation detected; Install Path = " + sInstallPath + ", Diff-Merge tool Path = " + sDiffMergeExePath);
            }
            else
            {
                // Any failure or missing value ends here with the fixed default path, so this
                // method never returns null or an empty string.
                sDiffMergeExePath = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
            }
            return sDiffMergeExePath;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsCompare()
        {
            return SupportsCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayCompareExecutable()
        {
            // Reading TwoWayCompareExecutable can trigger a registry lookup when the field is
            // empty. A path found in the registry that differs from the constant makes this return
            // false, even straight after SetDefault.
            if (string.Equals(TwoWayCompareExecutable, DEFAULT_TWO_WAY_COMPARE_EXECUTABLE))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayLocalArgs()
        {
            if (string.Equals(TwoWayLocalArgs, DEFAULT_TWO_WAY_LOCAL_ARGS))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultTwoWayRemoteArgs()
        {
            if (string.Equals(TwoWayRemoteArgs, DEFAULT_TWO_WAY_REMOTE_ARGS))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultSupportsThreeWayCompare()
        {
            return SupportsThreeWayCompare;
        }

        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareExecutable()
        {
            // This reads the same shared field as the two-way check, so both checks always give
            // the same answer.
            if (string.Equals(ThreeWayCompareExecutable, DEFAULT_THREE_WAY_COMPARE_EXECUTABLE))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// This method determines if the set of preferences matches the defaults
        /// </summary>
        /// <returns>true if the preferences match the defaults</returns>
        public bool IsDefaultThreeWayCompareArgs()
        {
            if (string.Equals(ThreeWayCompareArgs, DEFAULT_THREE_WAY_COMPARE_ARGS))
            {
                return true;
            }

            return false;
        }
    }
}
