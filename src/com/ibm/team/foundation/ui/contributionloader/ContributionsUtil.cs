using System.Collections.Generic;
using System.IO;
using com.ibm.team.foundation.core.utils;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.contributionloader {
    class ContributionsUtil{

        private const string contributionsFolderTag = "Contribution";

        private static Dictionary<string, string> contributionLocations = new Dictionary<string, string>();

        /// <summary>
        /// Results are cached per component name, but only successful lookups. A missing folder is
        /// searched again on each call.
        /// </summary>
        public static string GetContributionsLocation(string componentName) {

            string installPath = AssemblyUtils.InstallPath;

			if (contributionLocations.ContainsKey(componentName)) {
				return contributionLocations[componentName];
			}

			// For example, the component name "Foo" gives the folder "Foo.Contribution".
			string contributionPluginName = componentName + "." + contributionsFolderTag;

			// The tools assemblies can be copied into the workspace and run in an execution tree 
			// outside the installation directory (e.g. in sandbox-lib\Client\tools\Prerequisites).
			// In this case the installed contribution plugins must be found by walking the parents of the assembly location.
			string assemblyLocation = Assembly.GetExecutingAssembly().Location;
			if (!string.IsNullOrEmpty(assemblyLocation)) {
				FileInfo assemblyFileInfo = new FileInfo(assemblyLocation);
				// Walks from the assembly's directory up to the root, and the nearest match wins
				// over the install path.
				for (DirectoryInfo dirInfo = assemblyFileInfo.Directory; dirInfo != null; dirInfo = dirInfo.Parent) {
					string path = Path.Combine(dirInfo.FullName, contributionPluginName);
					if (Directory.Exists(path)) {
						// Add is safe here because the cache was checked above. Concurrent callers
						// could race, though, since the dictionary is not synchronized.
						contributionLocations.Add(componentName, path);
						RTCTrace.Msg(TraceLevel.Info, "contributions folder found in " + path);
						return path;
					}
				}
				RTCTrace.Msg(TraceLevel.Info, "No contributions folder found in parents of " + assemblyLocation);
			}

            if (!string.IsNullOrEmpty(installPath)) {
				string path = Path.Combine(installPath, contributionPluginName);
				if (Directory.Exists(path)) {
					contributionLocations.Add(componentName, path);

					RTCTrace.Msg(TraceLevel.Info, "contributions folder found in " + path);
					return path;
				}
			}

			return null;
        }
    }
}
