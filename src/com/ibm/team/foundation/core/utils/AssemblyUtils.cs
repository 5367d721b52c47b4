/*
 * Reads the install, bin, JRE and help paths once from the current application's install registry
 * and hooks a fallback assembly resolver into the current AppDomain. When the runtime cannot find
 * an assembly, the resolver first tries the bare simple name as a file path. Failing that, it
 * tries the install bin folder with .dll appended. IsAssemblyLoaded looks for an already loaded
 * assembly by simple name.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Web;
using System.Xml.XPath;

using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.utils
{
    public class AssemblyUtils
    {
        public static string InstallPath
        {
            get;
            private set;
        }

        public static string JREBinPath
        {
            get;
            private set;
        }

        public static string HelpPath
        {
            get;
            private set;
        }

        private static readonly AppDomain currentDomain;
        private static readonly string installBinPath;


        /// <summary>
        /// Runs once, before the first use of any static member, so the resolver is hooked only
        /// after something touches AssemblyUtils. installBinPath is assigned before the
        /// subscription, so it is set whenever the handler fires.
        /// </summary>
        static AssemblyUtils()
        {
            InstallPath = ClientEnvironment.CurrentApplicationInstallRegistry.InstallPath;
            installBinPath = ClientEnvironment.CurrentApplicationInstallRegistry.InstallBinPath;
            JREBinPath = ClientEnvironment.CurrentApplicationInstallRegistry.JREBinPath;
            HelpPath = ClientEnvironment.CurrentApplicationInstallRegistry.HelpPath;
            currentDomain = AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssemblyEventHandler);
        }

        private static Assembly ResolveAssemblyEventHandler(object sender, ResolveEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "Resolving... " + args.Name);
            Assembly result = null;
            String[] parts = args.Name.Split(',');
            if (File.Exists(parts[0]))
            {
                result = Assembly.LoadFrom(parts[0]);
            }
            else if (!String.IsNullOrEmpty(parts[0]) && !String.IsNullOrEmpty(installBinPath))
            {
                // For "Foo" and a bin folder C:\App\bin this probes C:\App\bin\Foo.dll.
                string assemblyPath = System.IO.Path.Combine(installBinPath, parts[0]) + ".dll";
                if (File.Exists(assemblyPath))
                {
                    result = Assembly.LoadFrom(assemblyPath);
                }
            }
            // Returning null lets the runtime report the load failure as it would without this
            // handler.
            return result;
        }

        /// <summary>
        /// Check if the given assembly is loaded.
        /// </summary>
        /// <param name="assemblyName">name of the assembly</param>
        /// <returns>boolean representing loaded or not</returns>
        public static bool IsAssemblyLoaded(String assemblyName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                String name = assembly.GetName().Name;
                // The comparison is ordinal and case-sensitive on the simple name only, so version
                // and culture are ignored.
                if (name.Equals(assemblyName))
                    return true;
            }

            return false;
        }
    }
}
