using System;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.historyview
{
    //
    // Provides the resource that is selected in the solution explorer or opened in the editor.
    //
    public class SolutionExplorerSelectionProvider
    {
        private readonly IScmFunctions functions;

        public SolutionExplorerSelectionProvider(IScmFunctions functions)
        {
            this.functions = functions;
        }

        /// <summary>
        /// Gets the full name of the selected solution explorer element (file/folder/project) or null if the selected element 
        /// is not a resource or the selection is not a single resource.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedResourceName()
        {
            IntPtr hierarchyPtr = IntPtr.Zero;
            IntPtr selectionContainerPtr = IntPtr.Zero;

            // The selection service belongs to the shell, so this is expected to run on the UI
            // thread.
            IVsMonitorSelection selection = Package.GetGlobalService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;

            try
            {
                uint itemId;
                IVsMultiItemSelect multiItemSelect;
                // hierarchyPtr and selectionContainerPtr are reference counted COM pointers
                // returned here; the finally block releases them on every path, including
                // exceptions.
                ErrorHandler.ThrowOnFailure(selection.GetCurrentSelection(out hierarchyPtr, out itemId, out multiItemSelect, out selectionContainerPtr));

                // VSITEMID_SELECTION means several items are selected and VSITEMID_NIL means
                // nothing is; both give null.
                if (itemId != VSConstants.VSITEMID_SELECTION && itemId != VSConstants.VSITEMID_NIL) // no current hierarchy, multiple selection, ..
                {
                    // A single item with no hierarchy pointer is taken to be the solution node.
                    if (hierarchyPtr == IntPtr.Zero)
                    {
                        return functions.GetSolutionFileName();
                    }

                    // Get hierarchy of selected item (either project or solution)
                    IVsHierarchy hierarchy = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
                    if (hierarchy != null)
                    {
                        // For a project node the project file is used instead of a canonical item
                        // name.
                        if (itemId == VSConstants.VSITEMID_ROOT) // the selection is the project node
                        {
                            return functions.GetProjectFileName(hierarchy);
                        }
                        else
                        {
                            string itemFullPath;
                            // The HRESULT is not checked, so a failed call returns whatever value
                            // is in itemFullPath, possibly null.
                            hierarchy.GetCanonicalName(itemId, out itemFullPath);
                            return itemFullPath;
                        }
                    }
                }
                // no selection
                return null;
            }
            finally
            {
                if (hierarchyPtr != IntPtr.Zero)
                {
                    Marshal.Release(hierarchyPtr);
                }
                if (selectionContainerPtr != IntPtr.Zero)
                {
                    Marshal.Release(selectionContainerPtr);
                }
            }
        }

        /// <summary>
        /// Checks if the operation being performed was invoked from the editor
        /// </summary>
        /// <param name="editorFile">file opened in editor if invoked from the editor</param>
        /// <returns>true or false indicating whether the operation is performed from the editor or not</returns>
        public bool IsOperationInvokedFromEditor(out string editorFile)
        {
            // Wraps the IScmFunctions check; editorFile is only meaningful when this returns true.
            return functions.IsScmOperationInvokedFromEditor(out editorFile);
        }
    }
}
