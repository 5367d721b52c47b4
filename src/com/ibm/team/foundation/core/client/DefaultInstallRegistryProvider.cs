/*
 * Locates the installation on disk from the registry and from the running assembly's location.
 * InstallPath reads the InstallLocation value under a fixed key, trying the local-machine hive
 * first and the current-user hive second. The bin, JRE and help paths are rebuilt from it on every
 * read. The third-party folder is found by walking up from the assembly's directory first, and
 * only after that by the same registry value.
 */
using System;
using System.IO;
using System.Reflection;

using Microsoft.Win32;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.client
{    
    public class DefaultInstallRegistryProvider : IInstallRegistryProvider
    {
        private const string tpFolderName = "3rd Party";
        public string InstallRegKey
        {
            get { return "SOFTWARE\\IBM\\RTC.NET Client\\VS2012"; }
        }

        public string InstallPath
        {
            get { return GetInstallPath();}
        }

        public string ThirdPartyFolderPath
        {
            get { return  Get3rdPartyFolderPath(); }
        }

        public string InstallBinPath
        {
            // With no install recorded, InstallPath is empty and Path.Combine then yields the
            // relative path "bin" instead of an absolute one.
            get { return Path.Combine(InstallPath, "bin"); }
        }

        public string JREBinPath
        {
            // Built from InstallPath, not from the folder that ThirdPartyFolderPath finds by
            // searching.
            get { return Path.Combine(InstallPath, "3rd Party\\jre\\bin"); }
        }

        public string HelpPath
        {
            get { return Path.Combine(InstallPath, "help"); }
        }

        #region private methods

        private string Get3rdPartyFolderPath()
        {
            string thisOne = Assembly.GetExecutingAssembly().Location;
            DirectoryInfo dir = new FileInfo(thisOne).Directory;
            // Checks each ancestor for a "3rd Party" child, nearest first; e.g. from C:\a\b\x.dll
            // it tries C:\a\b\3rd Party, then C:\a\3rd Party, then C:\3rd Party.
            while (dir != null)
            {
                string path = Path.Combine(dir.FullName, tpFolderName);
                if (Directory.Exists(path))
                {
                    return path;
                }
                dir = dir.Parent;
            }
            RTCTrace.Msg(TraceLevel.Warning, "No 3rdParty folder found in parents of " + thisOne);

            // Try getting path from Registry
            RTCTrace.Msg(TraceLevel.Warning, String.Format("Using reg key {0} for searching scm.exe", InstallRegKey));
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(InstallRegKey);

            // If nothing is found in HKLM, try current user
            if (registryKey == null)
            {
                // The current-user hive is consulted only when the local-machine key is absent; a
                // local-machine key without InstallLocation does not fall through to it.
                registryKey = Registry.CurrentUser.OpenSubKey(InstallRegKey);
            }

            // If we find something in either, use the value and return it.
            if (registryKey != null)
            {
                using (registryKey)
                {
                    object installLocation = registryKey.GetValue("InstallLocation");
                    if (installLocation != null)
                    {
                        string programFolder = installLocation.ToString();
                        // The registry location is accepted only if its "3rd Party" folder
                        // actually exists; otherwise the search ends in the exception below.
                        string scmPluginLocation = Path.Combine(programFolder, tpFolderName);

                        // Check that something is actually there!
                        if ( Directory.Exists( scmPluginLocation))
                        {
                            return scmPluginLocation;
                        }
                    }
                }
            }

            // Reached when neither the directory walk nor the registry produced an existing
            // folder, so readers of ThirdPartyFolderPath must expect this exception.
            throw new Exception("Can not find 3rd party folder: " + thisOne);
        }

        private string GetInstallPath()
        {
            // Try getting path from Registry
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(InstallRegKey);

            // If nothing is found in HKLM, try current user
            if (registryKey == null)
            {
                // As in Get3rdPartyFolderPath, this hive is tried only when the local-machine key
                // does not exist at all.
                registryKey = Registry.CurrentUser.OpenSubKey(InstallRegKey);
            }

            // If we find something in either, use the value and return it.
            if (registryKey != null)
            {
                using (registryKey)
                {
                    if (registryKey.GetValue("InstallLocation") != null) // This won't get set if there's no install, e.g. testing
                    {
                        return registryKey.GetValue("InstallLocation").ToString();
                    }

                }
            }

            // An empty string, not null, signals that no install location was found.
            return string.Empty;
        }



        #endregion
    }
}
