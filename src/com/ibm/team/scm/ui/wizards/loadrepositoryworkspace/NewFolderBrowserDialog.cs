/*
 * Shows a folder picker and stores the chosen path in SelectedFolder. On Windows Vista and later
 * it first tries the Vista-style file dialog, reached by reflection into Windows Forms internals
 * and switched to folder picking. If anything on that path throws, it falls back to the older
 * FolderBrowserDialog. Both paths preselect InitialSelection inside InitialDirectory when that
 * combined path exists, and otherwise start at InitialDirectory, so set both before calling Show.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Reflection;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace {
    public class NewFolderBrowserDialog
    {
        /// <summary>
        /// These can be set from outside but not read; Show reads them and passes them to whichever
        /// dialog runs.
        /// </summary>
        public string InitialDirectory { private get; set; }
        public string InitialSelection { private get; set; }
        public string SelectedFolder { get; private set; }

        /// <summary>
        /// Carries the outcome back from either dialog path; a default value means not confirmed,
        /// with a null folder.
        /// </summary>
        struct BrowseDialogResult {
            public bool DialogResult { get; set; }
            public string SelectedFolder { get; set; }
        }

        public bool Show()
        {
            return this.Show(IntPtr.Zero);
        }

        public bool Show(Window window)
        {
            // A null window means no owner, instead of being passed to WindowInteropHelper.
            if (window == null)
                return this.Show();

            return this.Show(new WindowInteropHelper(window).Handle);
        }
        
        public bool Show(IntPtr hWndOwner)
        {
            BrowseDialogResult result;
            
            // Major version 6 is Windows Vista, the first release with the IFileDialog interface
            // that the native path uses.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // Any exception from the reflection-based dialog, including a failed lookup in the
                // static fields, is dropped so that control reaches the older dialog below.
                try
                {
                    result = NativeOpenFileDialog.Show(hWndOwner, InitialDirectory, InitialSelection);
                    SelectedFolder = result.SelectedFolder;
                    return result.DialogResult;
                }
                catch { }
            }

            result = ShowOldDialog(hWndOwner, InitialDirectory, InitialSelection);
            SelectedFolder = result.SelectedFolder;
            return result.DialogResult;
        }

        static BrowseDialogResult ShowOldDialog(IntPtr ownerHandle, string initialDirectory, string initialSelection)
        {
            // For example, C:\work and proj give C:\work\proj, which is preselected only if it
            // exists.
            string fullSelectedPath = ResilientPath.Combine(initialDirectory, initialSelection);
            FolderBrowserDialog ofd = new FolderBrowserDialog {
                SelectedPath = (ResilientPath.Exists(fullSelectedPath))? fullSelectedPath : initialDirectory
            };
            
            BrowseDialogResult browseResult = new BrowseDialogResult();
            // Only OK fills the result, so a cancel returns DialogResult false and SelectedFolder
            // null.
            if (ofd.ShowDialog(NativeWindow.FromHandle(ownerHandle)) == System.Windows.Forms.DialogResult.OK)
            {
                browseResult.DialogResult = true;
                browseResult.SelectedFolder = ofd.SelectedPath;
            }
            return browseResult;
        }

        /// <summary>
        /// Drives the Vista dialog through private members of OpenFileDialog, looked up once by
        /// name into these static fields.
        /// </summary>
        static class NativeOpenFileDialog
        {
            /// <summary>
            /// A single filter entry labelled Folders with an empty pattern.
            /// </summary>
            private const string foldersFilter = "Folders|\n";
            private const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            static readonly Assembly assembly_WindowsForms = typeof(System.Windows.Forms.FileDialog).Assembly;
            static readonly Type type_IFileDialog = assembly_WindowsForms.GetType("System.Windows.Forms.FileDialogNative+IFileDialog");

            static readonly MethodInfo method_CreateVistaDialog = typeof(OpenFileDialog).GetMethod("CreateVistaDialog", flags);
            static readonly MethodInfo method_OnBeforeVistaDialog = typeof(OpenFileDialog).GetMethod("OnBeforeVistaDialog", flags);
            static readonly MethodInfo method_GetOptions = typeof(System.Windows.Forms.FileDialog).GetMethod("GetOptions", flags);
            static readonly MethodInfo method_SetOptions = type_IFileDialog.GetMethod("SetOptions", flags);
            /// <summary>
            /// OR-ing this flag into the dialog options makes it select folders instead of files.
            /// </summary>
            static readonly uint fosPickFolders = (uint)assembly_WindowsForms.GetType("System.Windows.Forms.FileDialogNative+FOS").GetField("FOS_PICKFOLDERS").GetValue(null);
            static readonly ConstructorInfo constructor_VistaDialogEvents = assembly_WindowsForms.GetType("System.Windows.Forms.FileDialog+VistaDialogEvents").GetConstructor(flags, null, new Type[] { typeof(System.Windows.Forms.FileDialog) }, null);
            static readonly MethodInfo method_Advise = type_IFileDialog.GetMethod("Advise");
            static readonly MethodInfo method_Unadvise = type_IFileDialog.GetMethod("Unadvise");
            static readonly MethodInfo method_Show = type_IFileDialog.GetMethod("Show");
            public static BrowseDialogResult Show(IntPtr ownerHandle, string initialDirectory, string initialSelection)
            {
                string fullSelectedPath = ResilientPath.Combine(initialDirectory, initialSelection);
                var ofd = new System.Windows.Forms.OpenFileDialog
                {
                    AddExtension = false,
                    CheckFileExists = false,
                    DereferenceLinks = true,
                    Filter = foldersFilter,
                    InitialDirectory = initialDirectory, 
                    FileName = (ResilientPath.Exists(fullSelectedPath)) ? initialSelection : null,
                    Multiselect = false
                };

                // Creates the native dialog and lets OpenFileDialog apply its own settings, such
                // as the filter, initial directory and file name, before the options are changed.
                var iFileDialog = method_CreateVistaDialog.Invoke(ofd, new object[] { });
                method_OnBeforeVistaDialog.Invoke(ofd, new object[] { iFileDialog });
                // Keeps the options OpenFileDialog computed and adds folder picking.
                method_SetOptions.Invoke(iFileDialog, new object[] { (uint)method_GetOptions.Invoke(ofd, new object[] { }) | fosPickFolders });
                // The array is kept because Advise writes its connection cookie into the second
                // slot, and Unadvise needs that cookie later.
                var adviseParametersWithOutputConnectionToken = new object[] { constructor_VistaDialogEvents.Invoke(new object[] { ofd }), 0U };
                method_Advise.Invoke(iFileDialog, adviseParametersWithOutputConnectionToken);

                try
                {
                    // Show returns an HRESULT, where 0 (S_OK) means the user confirmed; FileName
                    // is read from ofd in either case.
                    int retVal = (int)method_Show.Invoke(iFileDialog, new object[] { ownerHandle });
                    return new BrowseDialogResult {
                        DialogResult = retVal == 0,
                        SelectedFolder = ofd.FileName
                    };
                }
                finally
                {
                    // Unregisters the event sink whether Show returned or threw.
                    method_Unadvise.Invoke(iFileDialog, new object[] { adviseParametersWithOutputConnectionToken[1] });
                }
            }
        }
    }
}
