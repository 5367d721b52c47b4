using System;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// The version of the Visual Studio that hosts the client.
    /// </summary>
    public static class VersionUtil
    {
        /// <summary>
        /// True when the host is Visual Studio 2012 (version 11.0) or later, as its DTE reports;
        /// false without a DTE (outside Visual Studio) or with a version that does not parse.
        /// </summary>
        public static bool IsVS2012OrHigher
        {
            get
            {
                DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                Version version;
                return dte != null && Version.TryParse(dte.Version, out version) && version.Major >= 11;
            }
        }
    }
}
