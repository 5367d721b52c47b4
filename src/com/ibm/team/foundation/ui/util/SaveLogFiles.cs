/*
 * Saves log files into a user-chosen zip in two runner steps that share the static pathsToZip
 * list. FindLogFiles fills the list from Logger under a progress viewer. SaveLogs then asks for a
 * target file and runs ZipLogFiles, which walks the list and writes every file into a ZipPackage
 * through addFileToPackage and CopyStream. postZipLogs clears the list afterwards. The zip step
 * depends on the find step having completed before it, and both runners are created with
 * IsBlocking set.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Packaging;
    using System.Windows;
    using Microsoft.Win32;
    using com.ibm.team.RTC.NET.diagnostic;
    using System;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.ui.resources;

    public class SaveLogFiles
    {
        /// <summary>
        /// Static, so every SaveLogs call reuses the same list; it is cleared at the start and
        /// again after zipping.
        /// </summary>
        static List<string> pathsToZip = new List<string>();

        /// <summary>
        /// sender becomes the owner of both progress viewers. bUseStatusViewer picks the client's
        /// status viewer over a ProgressMonitorDialog for both steps.
        /// </summary>
        public static void SaveLogs(object sender, RoutedEventArgs e, bool bUseStatusViewer)
        {
            pathsToZip.Clear();

            IClientUIProvider clientProvider = ClientUIEnvironment.CurrentClientUIProvider;
            IProgressViewer getLogsViewer = bUseStatusViewer ?
                                         clientProvider.GetStatusViewer(sender as DependencyObject, UiUtilsResources.LookingForLogs)
                                         : new ProgressMonitorDialog(sender as DependencyObject, UiUtilsResources.LookingForLogs);

            new OperationRunner<object[], bool>(getLogsViewer) { IsBlocking = true }
                .Run(FindLogFiles, new object[] { sender, e }, onAfterFindFiles);

            SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Zip Files (.zip)|*.zip"; // Filter files by extension
            dlg.DefaultExt = ".zip";
            dlg.FileName = "RTCNetLogs"; // Default file name
            dlg.OverwritePrompt = true;

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == false)
            {
                // Only an explicit false stops here, so a null dialog result goes on to zipping.
                return;
            }

            IProgressViewer saveLogsViewer = bUseStatusViewer ?
                                         clientProvider.GetStatusViewer(sender as DependencyObject, string.Format(UiUtilsResources.SavingLogs, "..."))
                                         : new ProgressMonitorDialog(sender as DependencyObject, string.Format(UiUtilsResources.SavingLogs, "..."));

            // dlg.FileName is the chosen path, and the dialog has already asked before overwriting
            // an existing file.
            new OperationRunner<string, bool>(saveLogsViewer) { IsBlocking = true }
                .Run(ZipLogFiles, dlg.FileName, postZipLogs);
        }

        /// <summary>
        /// Replaces the shared list with the paths Logger reports; the return value is always true.
        /// </summary>
        private static bool FindLogFiles(object[] senderInfo, IProgressMonitor monitor)
        {
            pathsToZip = Logger.DefaultInstance.FindLogFiles(UiUtilsResources.LookingForLogs, monitor);
            return true;
        }

        /// <summary>
        /// Only a failure is traced; a canceled search still leads on to the save dialog.
        /// </summary>
        private static void onAfterFindFiles(object[] senderInfo, bool result, bool canceled, Exception error)
        {
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error finding contributors to save logs: " + error.Message);
            }
        }

        /// <summary>
        /// Runs after zipping whatever the outcome and empties the shared list.
        /// </summary>
        private static void postZipLogs(string fileName, bool result, bool canceled, Exception error)
        {
            pathsToZip.Clear();
        }

        /// <summary>
        /// Creates or overwrites the zip at fileName and adds each path. A directory contributes
        /// every file beneath it, and a file is added under its own name. Paths that exist as
        /// neither are skipped.
        /// </summary>
        private static bool ZipLogFiles(string fileName, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(UiUtilsResources.SavingLogs, fileName), 100);
            ZipPackage package = (Package.Open(fileName, FileMode.Create)) as ZipPackage;
            // Splits 100 units of progress evenly among the paths, for example 3 paths give 33
            // each. An empty list gives no share.
            int totalPerOperation = pathsToZip.Count == 0 ? 0 : 100 / pathsToZip.Count;

            foreach (String path in pathsToZip)
            {
                if (Directory.Exists(path))
                {
                    //if its a directory, loop thru to add all the files
                    DirectoryInfo di = new DirectoryInfo(path);
                    ArrayList list = new ArrayList();
                    GetFilesToZip(di, ref list);
                    // A directory spends 20% of its share on listing and spreads the other 80%
                    // over its files. With 2 paths (50 each) and 4 files, that is 10 now and 10
                    // per file. For an empty directory the floating-point division gives infinity,
                    // but the loop then has no files to report.
                    monitor.Worked((int) (0.2*totalPerOperation));

                    float workedAmt = (float) (0.8*totalPerOperation/list.Count);
                    foreach (String containedPath in list)
                    {
                        // Entry names keep the layout below the directory: C:\logs\a\b.log under
                        // C:\logs becomes a\b.log.
                        String relativePath = containedPath.Remove(0, di.FullName.Length);
                        relativePath = relativePath.TrimStart(new char[] { '\\' });
                        addFileToPackage(containedPath, relativePath, package);
                        monitor.Worked((int)workedAmt);
                    }
                }
                else if (File.Exists(path))
                {
                    //if its a file itself, zip it directly
                    String relativePath = Path.GetFileName(path);
                    addFileToPackage(path, relativePath, package);
                    monitor.Worked(totalPerOperation);
                }
            }

            monitor.Done();
            package.Close();
            return true;
        }
        
        /// <summary>
        /// The part is created before the file is opened, so a file that no longer exists still
        /// leaves an empty entry. A file that throws IOException on open is copied to a new temp
        /// file and read from there instead.
        /// </summary>
        private static void addFileToPackage(String path, String relativePath, ZipPackage package)
        {
            Uri partUri = PackUriHelper.CreatePartUri(new Uri(relativePath, UriKind.Relative));
            PackagePart part = package.CreatePart(partUri, "", CompressionOption.Maximum);

            FileStream fileStream=null;
            try
            {
                if (File.Exists(path))
                {
                    fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                }
            }
            catch (IOException)
            {
                //Incase file is being accessed by another process, copy it to the %TEMP% folder & zip it
                String tempPath = Path.GetTempPath();
                String newFileName = Path.GetTempFileName();
                if (File.Exists(path))
                {
                    File.Copy(path, newFileName, true);
                }
                fileStream = new FileStream(newFileName, FileMode.Open, FileAccess.Read);
            }

            if (fileStream != null)
            {
                CopyStream(fileStream, part.GetStream());
                fileStream.Close();

                // A name that differs from path means the stream is the temp copy, which is
                // deleted once its bytes are in the part.
                if (fileStream.Name != path)
                {
                    //delete temp copy created if it was
                    File.Delete(fileStream.Name);
                }
                part.GetStream().Close();
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; neither stream is closed here.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            //copy source into target
            byte[] buf = new byte[4096];
            int len = 0;
            while ((len = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, len);
            }
        }

        //recursively collect contents of a directory
        static void GetFilesToZip(DirectoryInfo dirInfo, ref ArrayList contentsToZip)
        {
            // Adds this directory's files before recursing into its subdirectories, so entries
            // come out depth first.
            FileInfo[] files = dirInfo.GetFiles();
            foreach (FileInfo fi in files)
            {
                contentsToZip.Add(fi.FullName);
            }

            DirectoryInfo[] dirs = dirInfo.GetDirectories();
            foreach (DirectoryInfo di in dirs)
            {
                GetFilesToZip(di, ref contentsToZip);
            }
        }
    }
}
