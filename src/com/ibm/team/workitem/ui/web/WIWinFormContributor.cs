/*
 * Singleton that, when DefaultInstance is first read, registers the work item browser executable
 * under the key "workItem" with BrowserFormsRegistry.
 */
using com.ibm.team.process.ui.web;
using com.ibm.team.foundation.core.io;
using com.ibm.team.workitem.ui.web;
using com.ibm.team.foundation.core;


namespace com.ibm.team.workitem.ui.web
{
    public class WIWinFormContributor
    {
        private const string WINFORMS_BROWSER = "WIFormsBrowser.exe";
        /// <summary>
        /// Resolved against the parent of the third-party folder; used only if that folder exists.
        /// </summary>
        private const string WINFORMS_BROWSER_RELATIVE_PATH = @"WorkItem\WIFormsBrowser\bin\Debug\";

        private static WIWinFormContributor instance = null;
        private static object lockInstance = new object();

        public static WIWinFormContributor DefaultInstance
        {
            get
            {
                // The lock ensures concurrent first reads create one instance, so registration
                // happens once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new WIWinFormContributor();
                    }
                    return instance;
                }
            }
        }

        private WIWinFormContributor()
        {
            BrowserFormsRegistry.DefaultInstance.RegisterBrowserForms("workItem", GetBrowserExeWithFullPath());
        }

        private string GetBrowserExeWithFullPath()
        {
            string winformsBrowserLocation = EnvironmentUtil.GetBinFolderLocation();

            string thirdPartyFolderLocation = EnvironmentUtil.Get3rdPartyFolderLocation();
            string parent = System.IO.Directory.GetParent(thirdPartyFolderLocation).FullName;
            string winFormsBrowserFolder = ResilientPath.Combine(parent, WINFORMS_BROWSER_RELATIVE_PATH);
            if (System.IO.Directory.Exists(winFormsBrowserFolder))
            {
                return ResilientPath.Combine(winFormsBrowserFolder, WINFORMS_BROWSER);
            }

            // Fallback: the executable in the bin folder, returned even if it does not exist.
            return ResilientPath.Combine(winformsBrowserLocation, WINFORMS_BROWSER);
        }
    }
}
