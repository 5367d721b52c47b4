/*
 * Finds where the MS-SCCI provider is installed. The install path is the InstallLocation value of
 * the provider's registry key, read again on every access, and the bin, JRE and help paths are
 * built on it. The "3rd Party" folder is first searched from the provider assembly's own folder
 * upward, and the registered install location is tried only after that.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

using com.ibm.team.foundation.core.client;

namespace com.ibm.team.msscci.common.clientenv
{
    /// <summary>
    /// Install locations of the MS-SCCI provider: the "3rd Party" folder is looked up beside the
    /// provider assemblies first, then under the install location the setup registered.
    /// </summary>
    public class InstallRegistryProvider : IInstallRegistryProvider
    {
        private const String tpFolderName = "3rd Party";

        public string InstallRegKey
        {
            get { return @"SOFTWARE\MSSCCI Provider\"; }
        }

        public string InstallPath
        {
            get { return GetInstallPath(); }
        }

        public string ThirdPartyFolderPath
        {
            get { return Get3rdPartyFolderPath(); }
        }

        public string InstallBinPath { get { return Path.Combine(InstallPath, "bin"); } }

        public string JREBinPath { get { return Path.Combine(InstallPath, @"3rd Party\jre\bin"); } }

        public string HelpPath { get { return Path.Combine(InstallPath, "help"); } }

        private string Get3rdPartyFolderPath()
        {
            string executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
            // Checks each folder from the assembly's up to the drive root: for C:\A\B\x.dll it
            // tries C:\A\B\3rd Party, then C:\A\3rd Party, then C:\3rd Party, and the first that
            // exists is returned.
            for (DirectoryInfo dir = new FileInfo(executingAssemblyPath).Directory; dir != null; dir = dir.Parent)
            {
                String thirdPartyFolder = Path.Combine(dir.FullName, tpFolderName);
                if (Directory.Exists(thirdPartyFolder))
                {
                    return thirdPartyFolder;
                }
            }

            String installLocation = GetInstallPath();
            if (!String.IsNullOrEmpty(installLocation) && Directory.Exists(Path.Combine(installLocation, tpFolderName)))
            {
                return Path.Combine(installLocation, tpFolderName);
            }
            // Reached when no ancestor folder and no registered install location holds the folder.
            throw new Exception("Can not find 3rd party folder: " + executingAssemblyPath);
        }

        private string GetInstallPath()
        {
            // The current-user hive is read only when the machine key is missing entirely. A
            // machine key without InstallLocation yields the empty string, so InstallBinPath then
            // becomes the relative "bin".
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallRegKey) ?? Registry.CurrentUser.OpenSubKey(InstallRegKey))
            {
                if (key != null && key.GetValue("InstallLocation") != null)
                {
                    return key.GetValue("InstallLocation").ToString();
                }
            }
            return String.Empty;
        }
    }
}
