using System;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// Install locations of the Visual Studio client: the 3rd Party folder beside the extension,
    /// else the install location the Visual Studio client's setup recorded in the registry.
    /// </summary>
    public class VisualStudioInstallRegistryProvider : IInstallRegistryProvider
    {
        private const String tpFolderName = "3rd Party";

        public string InstallRegKey
        {
            get
            {
                return @"SOFTWARE\IBM\RTC.NET Client\VS2012";
            }
        }

        public string InstallPath
        {
            get
            {
                return GetInstallPath();
            }
        }

        public string ThirdPartyFolderPath
        {
            get
            {
                return Get3rdPartyFolderPath();
            }
        }

        /// <summary>
        /// When no install location is registered, InstallPath is empty and these combine to
        /// relative paths such as "bin".
        /// </summary>
        public string InstallBinPath { get { return Path.Combine(InstallPath, "bin"); } }

        public string JREBinPath { get { return Path.Combine(InstallPath, @"3rd Party\jre\bin"); } }

        public string HelpPath
        {
            get
            {
                return Path.Combine(InstallPath, "help");
            }
        }

        /// <summary>
        /// Returns the path to the 3rd party folder: the nearest one above the extension's
        /// assembly, else the one under the registered install location. If neither exists an
        /// exception is thrown.
        /// </summary>
        private string Get3rdPartyFolderPath()
        {
            string executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
            for (DirectoryInfo dir = new FileInfo(executingAssemblyPath).Directory; dir != null; dir = dir.Parent)
            {
                String thirdPartyFolder = Path.Combine(dir.FullName, tpFolderName);
                if (Directory.Exists(thirdPartyFolder))
                {
                    return thirdPartyFolder;
                }
            }

            string installLocation = GetInstallPath();
            if (installLocation.Length > 0)
            {
                String thirdPartyFolder = Path.Combine(installLocation, tpFolderName);
                if (Directory.Exists(thirdPartyFolder))
                {
                    return thirdPartyFolder;
                }
            }
            throw new Exception("Can not find 3rd party folder: " + executingAssemblyPath);
        }

        /// <summary>
        /// The machine-wide key takes precedence; the per-user key is tried only if the machine
        /// key is absent. Empty when no install location is registered.
        /// </summary>
        private string GetInstallPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallRegKey) ??
                   Registry.CurrentUser.OpenSubKey(InstallRegKey))
            {
                if (key != null)
                {
                    object installLocation = key.GetValue("InstallLocation");
                    if (installLocation != null)
                    {
                        return installLocation.ToString();
                    }
                }
            }
            return String.Empty;
        }
    }
}
