using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.msscci
{
    /// <summary>
    /// Source code control service external APIs. This definition is according
    /// to MSDN Carbon Help, "Source Code Control Plug-in" section.
    /// </summary>
    [ComVisible(true)]
    public interface IJazzScmScci
    {
        /// <summary>
        /// unique key to identify corresponding instance
        /// </summary>
        int UniqueKey { get; }

        /// <summary>
        /// Event triggered when this instance will be shutdown.
        /// </summary>
        event EventHandler<EventArgs> InstanceShutdownEvent;

        /// <summary>
        /// SccGetVersion is the first Control API function called, and it is 
        /// called in all situations (Explorer, IDE, command utility). 
        /// SccGetVersion is the Control API function that checks plug-in version.
        /// 
        /// Microsoft Visual SourceSafe versions 1.0 through 5.0 call 
        /// SccGetVersion once. Microsoft Visual SourceSafe 6.0 calls 
        /// SccGetVersion more than once with the possibility that different 
        /// users can call with different values. 
        /// </summary>
        int SccGetVersion();

        /// <summary>
        /// This function is called to initialize a Source Code Control 
        /// Provider-1 server. It enables the IDE to initialize the server and 
        /// prepare it for subsequent calls.
        /// 
        /// Parameters:
        ///     hWnd: Handle of the IDE's main window. When the Control Provide
        ///         displays message boxes, this is the parent window.
        ///     callerName. Short name of the calling application. The name is
        ///         usually up to eight characters long, with no extension.
        ///     pNLSLangDLLName: Not used.
        ///     pOut_sccName: Receives the name of the plug-in.
        ///     pOut_sccCaps: The plug-in capability bit flags are defined in API Flags #Capability Flags.
        ///     pOutAuxPathLabel: This label is displayed only on the login 
        ///         window of Microsoft Visual SourceSafe. It is grayed and 
        ///         a user cannot modify it.
        ///     pOutCheckoutComentLen: This parameter receives the maximum length 
        ///         of comments per SccCheckout operation. This value can refer 
        ///         to the maximum length of the stored database information.
        ///     pOutCommentLen: This parameter receives the maximum length of 
        ///         comments per SccCheckin operation. This value can refer to 
        ///         the maximum length of the stored database information.
        /// <br/>
        /// Remark:
        /// Visual SourceSafe calls the provider DLL's SccGetVersion function 
        /// once when running on Microsoft Windows 3.1 and Microsoft Windows 95/98. 
        /// Starting with Visual SourceSafe 6.0, SccGetVersion is called whenever 
        /// the product executable is run, including when there is more than one 
        /// instance on Windows NT.
        ///
        /// If a comment for a check-in is longer than the number that 
        /// SccInitialize returns in *pCommentLen, the IDE truncates the 
        /// comment without notifying the provider. Similarly, if a comment 
        /// for a check-out is longer than the number that SccInitialize 
        /// returns in *pCheckoutCommentLen, the longer comment is truncated.
        /// Provider DLLs need not abort operations if a comment is too long, 
        /// but rather may work with what value they are given.
        /// 
        /// The IDE and provider negotiate the value returned for 
        /// *pCheckoutCommentLen. The value returned depends on whether or 
        /// not the SCC_CAP_SHORTCHECKOUTCOMMENT flag is set in the 
        /// SccInitialize call. 
        ///
        /// processId is the IDE's process, under which the provider registers with the tray
        /// application; 0 stands for the current process.
        /// </summary>
        int SccInitialize(IntPtr hWnd, String callerName, ref String sccName,
            ref uint sccCaps, ref String auxPathLabel,
            ref int pCheckoutCommentLen, ref int pCommentLen, int processId = 0);

        /// <summary>
        /// Closes the current session between a SSMServer and a client. 
        /// The session is no longer active within the SSMServer. If data 
        /// was cached about this session, the cache could be cleaned up 
        /// appropriately.
        /// </summary>
        /// <returns>SCC_E_SERVERFAILURE if there's something wrong to execute this action at back-end.</returns>
        int SccUninitialize();

        /// <summary>
        /// Called when the client connects with its SSMServer. From this 
        /// call the provider DLL can perform any initialization required to 
        /// perform properly. The provider DLL can return SCC_E_SERVERFAILURE 
        /// if it cannot properly initialize itself to open a project.
        /// </summary>
        int SccOpenProject(IntPtr hWnd, ref String userName, String projectName,
            String localProjectPath, ref String auxProjectPath, String comment,
            IntPtr pTextOutProc, int flags);

        /// <summary>
        /// Called when the connection is ended between the SSMServer and 
        /// the client. If any of the other Control APIs are called without 
        /// SccOpenProject being called, they can return SCC_E_OPREQUIRED to 
        /// indicate this situation. Also, the Control provider can clean up 
        /// any stored information about the client project.
        /// </summary>
        int SccCloseProject();

        /// <summary>
        /// Check out specified files or directory for editing.
        /// </summary>
        int SccCheckout(IntPtr hWnd, int nFiles, String[] files, String comment,
            int flags, IntPtr options);

        /// <summary>
        /// Uncheck out files
        /// 
        /// Remember, unchecking out a file is not undoing a check out. When a 
        /// file is unchecked out, the work file replaces the server side file, 
        /// effectively checking in the work file as a new version. Please refer
        /// to MSDN Carbon Help, the <see cref="SccUncheckout">SccUncheckout</see> 
        /// function, Remark Section.
        /// </summary>
        int SccUncheckout(IntPtr hWnd, int nFiles, String[] files, int flags,
            IntPtr options);

        /// <summary>
        /// Checks in files or directory (recursive). The files will be replaced 
        /// in the server by the file(s) on the local drive. A new version is 
        /// created on the server for each file.
        /// </summary>
        int SccCheckin(IntPtr hWnd, int nFiles, String[] files, String comment,
            int flags, String options);

        /// <summary>
        /// Add files or directories recursively to source control. Used by 
        /// Add to source control command in Visual Basic. This command will add
        /// files/directories to version repository and recursively add all 
        /// sub-files or sub-directories to version repository.
        /// </summary>
        int SccAdd(IntPtr hWnd, int nFiles, String[] files, String comment,
            int[] flags, IntPtr options);

        /// <summary>
        /// Adds files or folders, from a source outside the server project based
        /// on the system ID (SCC_GetUserOption (SCC_OPTID_SYSTEM)), to the current
        /// project. The origin of the files is the destination path, which includes
        /// the file name. After a successful transfer, the local file becomes a 
        /// copy of the source file, and the source file is checked out for the 
        /// current user.
        /// </summary>
        int SccAddFilesFromSCC(IntPtr hWnd, String user, ref String auxProjPath,
            int cFiles, String[] fileNames, String destination, String comment,
            ref bool bResults);

        /// <summary>
        /// Adds files from an outside source to the current project. For each 
        /// file to add, set the appropriate bit in a DWORD. The actual path to 
        /// each file follows the DWORD value. This call is typically used to add
        /// files with SS.EXE: SS ADD -n17 -P$/project -Iy -Wy.
        /// 
        /// NOTE: The -n option on SS.EXE is the same as the DWORD item and is set 
        /// for checkout using SCC_FO_GET_OPTIONS. The IDE does not call this function, 
        /// because it uses SccAdd instead.
        /// </summary>
        int SccAddFromScc(IntPtr hWnd, ref int[] nFiles, ref String[] fileNames);

        /// <summary>
        /// Remove files or directories recursively from the project. The 
        /// files and/or directories must be checked out by the current user 
        /// before this command can succeed. This command will delete files/directories 
        /// from the version repository under the source control but not physically 
        /// remove them from the local computer.
        /// 
        /// SccRemove doesn't return an SCC_I_CANCELED value but rather returns 
        /// the number SCC_E_ACTIONCANCELED. 
        /// </summary>
        int SccRemove(IntPtr hWnd, int nFiles, String[] files, String comment,
            int flags, IntPtr options);

        /// <summary>
        /// Get files or folders (recursive).
        /// </summary>
        int SccGet(IntPtr hWnd, int nFiles, String[] files, int flags, IntPtr options);

        /// <summary>
        /// Compare base file to local version.
        /// </summary>
        int SccDiff(IntPtr hWnd, String fileName, int flags, IntPtr options);

        /// <summary>
        /// Compare two folders and their subfolders.
        /// </summary>
        int SccDirDiff(IntPtr hWnd, String dirName, int flags, IntPtr options);

        /// <summary>
        /// Show history of files.
        /// </summary>
        int SccHistory(IntPtr hWnd, int nFiles, String[] files, int flags, IntPtr options);

        /// <summary>
        /// Get file status
        /// </summary>
        int SccQueryInfo(int nFiles, String[] files, ref int[] lpStatus);

        /// <summary>
        /// Query the status of directories.
        /// 
        /// NOTE: API Flags #File Status Return Values doesn't mention this:
        /// all directories with no files in source control must return SCC_STATUS_NOTCONTROLLED,
        /// and all directories containing source-controlled files must return SCC_STATUS_CONTROLLED.
        /// </summary>
        int SccDirQueryInfo(int nDirs, String[] dirs, ref int[] lpStatus);

        /// <summary>
        /// This function is called multiple times. It is called when all 
        /// other calls have completed. It returns command status. For example, 
        /// if a file is not checked out and SccGetStatus is called on it and 
        /// a NOTCHECKEDOUT status is returned, and then the file is checked out 
        /// and SccGetStatus is called again; SccGetStatus will return one 
        /// SCC_STATUS_CHECKEDOUT event. This API function can return the status 
        /// change events in any applicable order. 
        /// </summary>
        int SccGetEvents(String fileName, ref int pStatus, ref int pnEventsRemaining);

        /// <summary>
        /// Invoke the SCC SCM user interface
        /// </summary>
        int SccRunScc(IntPtr hWnd, int nFiles, String[] files);

        /// <summary>
        /// Determines the SSMServer’s current capabilities. This is used 
        /// generally to determine whether the client SCM project is empty 
        /// and needs to be populated with files from the SSMServer. Also, 
        /// if the SSMServer cannot allow a specific command to be executed, 
        /// that command will be grayed on the user interface.
        /// </summary>
        int SccGetProjPath(IntPtr hWnd, ref String user, ref String projectName,
            ref String localProjectPath, ref String auxProjectPath,
            bool allowChangePath, ref bool pbNew);

        /// <summary>
        /// Specifies command-specific options for the visible, non-modal dialog box;
        /// it's only called if the SCM declares its version number as greater than
        /// 1.10 with the SccGetVersion. Options are specified on the SS.EXE command
        /// line or in the operations user interface. Currently, the project compare
        /// option (Diff) and the check-out options (Get) are the only options.
        /// </summary>
        int SccGetCommandOptions(IntPtr hWnd, int command, ref String pOptions);

        /// <summary>
        /// Indicates to the SCM DLL that a large number of queries are about to 
        /// occur and that it should prepare to receive multiple queries. When the 
        /// SCM application receives this call, it should not allow any Properties 
        /// dialog boxes to be displayed until the matching SccEndBatch call occurs 
        /// and the batch is completed.
        /// </summary>
        int SccBeginBatch();

        /// <summary>
        /// Called when the IDE is done with a batch operation. The batch 
        /// operation could be a group of Control API calls or an extended 
        /// operation that allows the control provider to combine several 
        /// multiple operations at once.
        /// </summary>
        int SccEndBatch();

        /// <summary>
        /// Renames a source-controlled file or directory.
        /// </summary>
        int SccRename(IntPtr hWnd, String fileName, String newName);

        /// <summary>
        /// Provides a commercial SCM system an optional tool-tip window that is 
        /// used in a Windows Explorer-type tree view of the Visual SourceSafe 
        /// database files (see MSDN Carbon Help, SccQueryInfo). They shows 
        /// additional information or its own properties of the specified file.
        /// </summary>
        int SccProperties(IntPtr hWnd, String fileName);

        /// <summary>
        /// Returns information on all projects contained in a specified folder.
        /// When listing projects, one of seven different options are used with 
        /// SccPopulateList. The options are as follows:
        ///  a)    || SCC_LIST_PROJECTS_ONLY
        ///  b)    || SCC_LIST_EXCLUDE_DELETED
        ///  c)    || SCC_LIST_EXCLUDE_LABELS
        ///  d)    || SCC_LIST_ITEMS_OF_TYPE
        ///  e)    || SCC_LIST_EXCLUDE_SUBPROJECTS
        ///  f)    || SCC_LIST_EXCLUDE [a-e]
        ///  g)    
        /// </summary>
        int SccPopulateList(int command, int nFiles, String[] fileNames,
            IntPtr pfnPopulate, IntPtr pvCallerData, ref int[] pStatus, int flags);

        /// <summary>
        /// To maintain a minimum release cost, we have created the SccSetOption 
        /// function to allow for future expansion of our Control API set without 
        /// a DLL rerevision. 
        /// </summary>
        int SccSetOption(int option, int val);

        /// <summary>
        /// Creates a sub-folder in VSS. Provided by developer using a customized library,
        /// this function is called when a user adds a new sub-folder to a parent/main folder.
        /// Optionally, the sub-folder is also created in the local hard drive.
        /// </summary>
        int SccCreateSubProject(IntPtr hWnd, String user, String parentProjectPath,
            String subProjectName, ref String auxProjectPath, ref String subProjectPath);

        /// <summary>
        /// Gets the parent of the specified folder in the VSS Server project. For 
        /// example, if $/Develop/Debug/Exe was passed in, $/Develop/Debug would be 
        /// returned. If no parent folder exists, NULL is returned.
        /// </summary>
        int SccGetParentProjectPath(IntPtr hWnd, String user, String projectPath,
            ref String auxProjectPath, ref String parentProjectPath);

        /// <summary>
        /// Called by the Visual SourceSafe to ask the SCM system if multiple 
        /// users can check out files. This function can return TIMEDOUT. 
        /// Microsoft Visual SourceSafe calls SccInitialize when it reads 
        /// SccIsMultiCheckoutEnabled. 
        /// </summary>
        int SccIsMultiCheckoutEnabled(ref bool pbMultiCheckout);

        /// <summary>
        /// Called when the client connects with its SSMServer. From this call 
        /// the Control provider can perform any initialization required to 
        /// perform properly. The provider DLL can return SCC_E_SERVERFAILURE if
        /// it cannot properly initialize itself to open a project.
        /// </summary>
        int SccWillCreateSccFile(int nFiles, String[] fileNames, ref bool pbSccFiles);

        /// <summary>
        /// Called by the Source Code Manager API to check out a single or multiple 
        /// files. A callback function must be passed in so that the manager can 
        /// check the status of the background operation while the Source Code 
        /// Manager continues to run. If the JazzAPI continues to need to respond 
        /// to the Source Code Manager, the background operation can expect it to 
        /// be called.
        /// </summary>
        int SccBackgroundGet(int nFiles, ref String[] fileName, int flags,
            int backgroundOperationId);

        /// <summary>
        /// Expands the specified folders/directories until the end of their file 
        /// trees and returns the command status for every item contained in them. 
        /// This status input is similar to the lpStatus parameter in SccQueryInfo.
        /// </summary>
        int SccPopulateDirList(int nDirs, String[] dirPaths, IntPtr pfnPopulate,
            IntPtr pvCallerData, int options);

        /// <summary>
        /// Returns a code indicating whether the specified file was edited by 
        /// any user (not only by the current user). This function is used by the 
        /// Change Manager in Visual InterDev.
        /// </summary>
        int SccQueryChanges(int nFiles, String[] fileNames, IntPtr pfnCallback,
            IntPtr pvCallerData);

        /// <summary>
        /// Returns the value of an option that is maintained either internally by 
        /// the Source Code Manager or by the provider DLL.
        /// 
        /// This option has many predefined values, but can be expanded so that the 
        /// client/loader can retrieve any values specific to their Source Code 
        /// Manager. A typical example of an option that Visual SourceSafe calls is 
        /// SCC_OPTID_ISOLANG. Visual SourceSafe uses this option to retrieve the 
        /// language currently running in the Source Code Manager and uses the 
        /// corresponding client/loader .NLS file if it is available. Other Source 
        /// Code Managers can use this option in the same manner.
        /// 
        /// Also SCC_OPTID_ISOLANG must always be supported by the provider DLL.
        /// </summary>
        int SccGetUserOption(int option, ref int pVal);

        /// <summary>
        /// Determines the SSMServer’s current capabilities. This is used generally to 
        /// determine whether the client SCM project is empty and needs to be populated 
        /// with files from the SSMServer. Also, if the SSMServer cannot allow a specific 
        /// command to be executed, that command will be grayed on the user interface.
        /// </summary>
        int SccGetExtendedCapabilities(int sccExCap, ref bool pbSupported);

        /// <summary>
        /// Detects files that are different than their original version in version 
        /// control. The function can recognize up to 32,584 files at one time. For
        /// more information, see SccGetExtendedCapabilities.
        /// </summary>
        int SccEnumChangedFiles(IntPtr hWnd, int nFiles, String[] fileNames,
            ref int[] pIsFileDifferent);

        /// <summary>
        /// SccRemoveDir removes specific directories from VSS. This command is issuing
        /// a Visual SourceSafe DESTROY command to completely destroy folders (and their
        /// contents).
        /// </summary>
        int SccRemoveDir(IntPtr hWnd, int nDirs, String[] dirNames, String comment,
            int flags, IntPtr options);
    }
}
