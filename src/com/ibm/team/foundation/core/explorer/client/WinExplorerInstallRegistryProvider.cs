/*
 * Locates the install on disk from a registry key, checked under HKEY_LOCAL_MACHINE before
 * HKEY_CURRENT_USER. InstallPath reads that key's InstallLocation value, and the bin, JRE and help
 * paths are joined onto it. The third-party folder is searched upward from the executing
 * assembly's own directory first and only then under the registered install location.
 */
using System;
using com.ibm.team.foundation.core.client;
using Microsoft.Win32;
using System.IO;
using System.Reflection;

namespace com.ibm.team.foundation.core.explorer.client
{
    internal class WinExplorerInstallRegistryProvider : IInstallRegistryProvider
    {
        private const String tpFolderName = "3rd Party";

        public string InstallRegKey
        {
            get
            {
                return @"SOFTWARE\IBM\RTC Winshell Client\"; 
                       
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
        /// If no install location is registered, InstallPath is empty and Path.Combine yields the
        /// relative path bin.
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
        /// Returns the path to the 3rd party folder. If it can't find the 3rd party folder an exception is thrown.
        /// </summary>
        /// <returns></returns>
        private string Get3rdPartyFolderPath()
        {
           string  executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
           // Walks from the assembly's directory up to the root. For an assembly in X\Y\bin it
           // tries X\Y\bin\3rd Party, then X\Y\3rd Party, then X\3rd Party.
           for (DirectoryInfo dir = new FileInfo(executingAssemblyPath).Directory; dir != null; dir = dir.Parent)
           {
              String thirdPartyFolder = System.IO.Path.Combine(dir.FullName, tpFolderName);
              if (System.IO.Directory.Exists(thirdPartyFolder))
              {
                 return thirdPartyFolder;
              }
           }

           using (RegistryKey key =  Registry.LocalMachine.OpenSubKey(InstallRegKey) ?? Registry.CurrentUser.OpenSubKey(InstallRegKey))
           {
              if (key != null)
              {
                 string installLocation = key.GetValue("InstallLocation").ToString();
                 String thirdPartyFolder = Path.Combine(installLocation, tpFolderName);
                 if (System.IO.Directory.Exists(thirdPartyFolder))
                 {
                    return thirdPartyFolder;
                 }
              }
              // Reached both when no key exists and when the registered location lacks the folder;
              // the message names the assembly path the search started from.
              throw new Exception("Can not find 3rd party folder: " + executingAssemblyPath);
           }
        }

        private string GetInstallPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallRegKey) ??
                   Registry.CurrentUser.OpenSubKey(InstallRegKey))
            {
                if (key != null)
                {
                    if (key.GetValue("InstallLocation") != null)
                    {
                        string installLocation = key.GetValue("InstallLocation").ToString();
                        return installLocation;
                    }
                }
                
            }
          // Empty, not null, when neither hive has the key or the key has no InstallLocation
          // value.
          return String.Empty;


        }
    }
}
