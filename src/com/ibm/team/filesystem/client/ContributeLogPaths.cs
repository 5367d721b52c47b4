using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.service.rest;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// This class provides an event implementation to fire when logging needs to contribute extra log paths.
    /// </summary>
    public class ContributeLogPaths
    {
        /// <summary>
        /// Guards only the one-time creation of the filesystem client; it is separate from
        /// lockInstance, so the two registrations never block each other.
        /// </summary>
        private static object defaultCFAlockInstance = new object();
        private static object lockInstance = new object();
        /// <summary>
        /// Set only after the client is assigned, so a failed GetFilesystemRestClient call leaves
        /// it false and the next call retries.
        /// </summary>
        private static bool bDefaultCFAInitialized = false;
        private static bool bInitialized = false;
        private static ContributeLogPaths instance = null;
        private IFilesystemRestClient defaultCFAclient;
        private IDebugRestClient client;

        /// <summary>
        /// Private so that the only way to build one is through Instance, which makes sure the
        /// logger handler is attached at most once.
        /// </summary>
        private ContributeLogPaths()
        {
            // The handler reads instance.client, so the debug client has to be set by a
            // registerEventListener overload before the logger fires this event.
            Logger.FireContributePaths += contributePaths;
        }

        /// <summary>
        /// This is used to create the filesystem client at the defaultInstance level once
        /// </summary>
        public static void registerIFSEventListener()
        {
            // Reading Instance before taking defaultCFAlockInstance creates the singleton if
            // needed without holding both locks at once.
            ContributeLogPaths current = ContributeLogPaths.Instance;
            lock (defaultCFAlockInstance)
            {
                if (!bDefaultCFAInitialized)
                {
                    //Instansiate.
                    current.defaultCFAclient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(null);
                    bDefaultCFAInitialized = true;
                }
            }
        }

        /// <summary>
        /// This is used to register the event listener at the defaultInstance level once INCLUDING DEBUG INSTALL PATHS
        /// </summary>
        public static void registerEventListener()
        {
            // Shares lockInstance with Instance, so creating the singleton and assigning its debug
            // client happen one at a time.
            lock (lockInstance)
            {
                if (!bInitialized)
                {

                    //Instansiate.
                    ContributeLogPaths.Instance.client = FSServiceInterfaceManager.DefaultInstance.GetDebugRestClient(null);
                    //Now publish the debug install paths to the server.
                    ContributeLogPaths.instance.client.postInstall(null);
                    // Set only after postInstall returns. If the post throws, the flag stays false
                    // and a later call builds the client and posts again.
                    bInitialized = true;
                }
            }
        }

        /// <summary>
        /// This is used to register the event listener INCLUDING DEBUG INSTALL PATHS
        /// </summary>
        public static void registerEventListener(String localFileArea)
        {
            lock (lockInstance)
            {
                // Uses the same bInitialized flag as the overload without arguments, so whichever
                // one runs first wins and the file area passed to the other is ignored.
                if (!bInitialized)
                {

                    //Instansiate.
                    ContributeLogPaths.Instance.client = FSServiceInterfaceManager.DefaultInstance.GetDebugRestClient(localFileArea, null);
                    //Now publish the debug install paths to the server.
                    ContributeLogPaths.instance.client.postInstall(null);
                    bInitialized = true;
                }
            }
        }

        public static ContributeLogPaths Instance
        {
            get
            {
                // Creating the singleton under the lock keeps concurrent first calls from each
                // constructing an instance and each attaching a handler.
                lock (lockInstance)
                {
                    if (ContributeLogPaths.instance == null)
                    {
                        ContributeLogPaths.instance = new ContributeLogPaths();
                    }
                    return instance;
                }
            }
        }


        /// <summary>
        /// Runs when the logger collects extra paths and adds the user configuration path reported
        /// by the local filesystem service to the log zip.
        /// </summary>
        private void contributePaths(Object sender, EventArgs e)
        {
            //Get where the workspace file is stored
            Logger.AddLogFileToZip(ContributeLogPaths.instance.client.getDebugInformation(null).UserConfigurationPath);
        }
    }
}
