using System.Collections.Generic;
using System.IO;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.contributionloader {
    class ContributionsAssemblyLoader {

        /// <summary>
        /// The assembly the contributions are built into, then every DLL under the component's
        /// contribution folder, including subfolders.
        /// </summary>
        public static List<Assembly> LoadContributions( string componentName ) {

            List<Assembly> assemblies = new List<Assembly>();
            assemblies.Add(typeof(ContributionsAssemblyLoader).Assembly);

            string contributionLocation = ContributionsUtil.GetContributionsLocation(componentName);

			if (!(string.IsNullOrEmpty(contributionLocation)) && Directory.Exists(contributionLocation)) {

				string[] files = Directory.GetFiles(contributionLocation, "*.dll", SearchOption.AllDirectories);

				foreach (string file in files) {
					// A file that is not a managed assembly is skipped and loading goes on
					// with the rest.
					try {
						Assembly assembly = Assembly.LoadFrom(file);
						assemblies.Add(assembly);
					} catch (System.BadImageFormatException) {
					}
				}
			}

            return assemblies;
        }

    }
}
