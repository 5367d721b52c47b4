using System;
using System.IO;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Finds a copy file area for operations that need one (compares, temporary files) when the
    /// user may have none: the current sandbox when there is one, otherwise a temporary copy file
    /// area in the application data folder, which the daemon turns into a sandbox when it first
    /// starts there.
    /// </summary>
    public class CopyFileAreaUtils
    {
        private const String TEMPORARY_COPY_FILE_AREA_FOLDER = "temp_cfa";

        private static readonly CopyFileAreaUtils instance = new CopyFileAreaUtils();

        private readonly Object lockTemporary = new Object();

        private CopyFileAreaUtils() { }

        public static CopyFileAreaUtils DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// The current copy file area, or else the temporary one, created when missing.
        /// </summary>
        public String AcquireACopyFileArea(IProgressMonitor monitor)
        {
            String label = ClientEnvironment.ModeOfOperation == ModeOfOperation.Basic ? FilesystemClientResources.TemporaryCopyFileAreaCreationUtils_operation_acquiring_workarea : FilesystemClientResources.TemporaryCopyFileAreaCreationUtils_operation_acquiring_cfa;
            monitor = ProgressMonitorUtil.BeginWork(monitor, label, 1);
            try
            {
                String current = SyncCache.Instance.GetCopyFileArea();
                if (!String.IsNullOrEmpty(current))
                {
                    return current;
                }
                lock (lockTemporary)
                {
                    String applicationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), EnvironmentUtil.GetRelativeApplicationDirectory());
                    String temporary = Path.Combine(applicationFolder, TEMPORARY_COPY_FILE_AREA_FOLDER);
                    if (!Directory.Exists(temporary))
                    {
                        Directory.CreateDirectory(temporary);
                    }
                    return temporary;
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
