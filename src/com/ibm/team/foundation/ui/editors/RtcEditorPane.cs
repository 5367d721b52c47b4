/*
 * Hosts a WPF tabbed editor control inside a WinForms ElementHost as a Visual Studio window pane,
 * and answers the shell's persistence, document-table and command-status calls for it. The host
 * and control are built at construction; InitializeEditor later hands in the controller that Save
 * delegates to, so it must run before any save. Load reads no content: it records the file name,
 * clears the control's dirty flag and calls NotifyDocChanged, which read-locks the running
 * document table entry, signals a dirty-state change and unlocks it. SaveDocData asks the
 * query-edit-query-save service first, then hands the save to the shell's SaveDocDataToFile.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// RtcEditorPane hosts the tabbed editor control and implements the
    /// IPersistFileFormat, IVsPersistDocData interfaces for it.
    /// </summary>
    [ComVisible(true), ComSourceInterfaces(typeof(IVsTextViewEvents))]
    public sealed class RtcEditorPane : WindowPane, IVsPersistDocData, IPersistFileFormat, IPersist, IOleCommandTarget
    {
        /// <summary>
        /// Created together with editorControl by PrivateInit or GetElementHost; the host is null
        /// again only after Dispose.
        /// </summary>
        private ElementHost host = null;
        private RtcTabbedEditorControl editorControl;
        /// <summary>
        /// Stays null until InitializeEditor runs, and Save dereferences it.
        /// </summary>
        private RtcEditViewController controller;
        private const uint MyFormat = 0;
        /// <summary>
        /// Used only to build the filter text in GetFormatList.
        /// </summary>
        private const string MyExtension = ".dto";
        /// <summary>
        /// Set to true for the body of Load and reset in its finally block, so it is false again
        /// even if Load throws.
        /// </summary>
        private bool loading;

        private RtcTabbedEditorControl Editor { get; set; }

        /// <summary>
        /// Empty until Load receives a non-null name; while empty, NotifyDocChanged returns at once
        /// and GetCurFile reports an empty name.
        /// </summary>
        private string fileName = String.Empty;

        public RtcEditorPane() : base(null)
        {
            // Building the host here means Window has a handle to return before the shell ever
            // asks for it.
            PrivateInit();
        }

        public override IWin32Window Window
        {
            get
            {
                // The shell embeds whatever Win32 window this returns, so the ElementHost becomes
                // the pane's visible surface.
                return GetElementHost();
            }
        }

        public ElementHost GetElementHost()
        {
            // Rebuilds the host and control if the host is null, as it is after Dispose.
            if (host == null)
            {
                host = new ElementHost();
                editorControl = new RtcTabbedEditorControl();
                // Gives the control a back-reference to this pane.
                editorControl.ParentWindowPane = this;
                host.Child = editorControl;
                // Fill docking makes the WPF control resize with the pane.
                host.Dock = DockStyle.Fill;
            }

            return host;
        }

        private void PrivateInit()
        {
            loading = false;

            if (host == null)
            {
                host = new ElementHost();
                editorControl = new RtcTabbedEditorControl();
                editorControl.ParentWindowPane = this;
                host.Child = editorControl;
                host.Dock = DockStyle.Fill;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (host != null)
                    {
                        // The host is disposed only if it is not already, then the field is
                        // cleared either way.
                        if (!host.IsDisposed)
                        {
                            host.Dispose();
                        }
                        host = null;
                    }

                    if (editorControl != null)
                    {
                        // The control reference is only cleared here; it is not disposed by this
                        // method.
                        editorControl = null;
                    }
                    GC.SuppressFinalize(this);
                }
            }
            finally
            {
                // The finally block makes the base WindowPane disposal run even if disposing the
                // host throws.
                base.Dispose(disposing);
            }
        }
        #region IPersistFileFormat methods

        int IPersist.GetClassID(out Guid pClassID)
        {
            // GUID of the editor factory.
            pClassID = new Guid(RtcEditorFactory.guidString);
            // Reporting the editor factory's GUID lets the shell tie this document back to
            // RtcEditorFactory.
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.GetClassID(out Guid pClassID)
        {
            ((IPersist)this).GetClassID(out pClassID);
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.SaveCompleted(string pszFilename)
        {
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.GetCurFile(out string ppszFilename, out uint pnFormatIndex)
        {
            // Format index is always 0, the only format this pane declares.
            pnFormatIndex = 0;
            ppszFilename = fileName;
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.InitNew(uint nFormatIndex)
        {
            // Only format 0 is accepted; any other index gives E_INVALIDARG before the dirty flag
            // is touched.
            if (nFormatIndex != 0) return VSConstants.E_INVALIDARG;

            editorControl.Dirty = false;
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.GetFormatList(out string ppszFormatList)
        {
            char sep = '\n';

            // With ".dto" and '\n' this yields "My Editor (*.dto)\n*.dto\n\n": a description, its
            // filter, and an empty entry ending the list.
            ppszFormatList = String.Format(CultureInfo.InvariantCulture, "My Editor (*{0}){1}*{0}{1}{1}", RtcEditorPane.MyExtension, sep);
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.Load(string pszFilename, uint grfMode, int fReadOnly)
        {
            // Fails only when there is neither a new name nor a remembered one; a null name with a
            // remembered one is treated as new and keeps the old name.
            if (pszFilename == null && string.IsNullOrEmpty(fileName))
                return VSConstants.E_INVALIDARG;

            // load the wpf editor object
            loading = true;
            int hr = VSConstants.S_OK;
            try
            {
                bool isNew = false;
                if (pszFilename == null)
                {
                    isNew = true;
                }
                editorControl.Dirty = false;
                if (!isNew)
                {
                    fileName = pszFilename;
                }
                // Called after fileName is set, because the running document table lookup uses
                // that name.
                NotifyDocChanged();
            }
            finally
            {
                loading = false;
            }

            return hr;
        }

        int IPersistFileFormat.IsDirty(out int pfIsDirty)
        {
            if (editorControl.Dirty)
            {
                pfIsDirty = 1;
            }
            else
            {
                pfIsDirty = 0;
            }
            return VSConstants.S_OK;
        }

        int IPersistFileFormat.Save(string pszFilename, int fRemember, uint nFormatIndex)
        {
            int hr = VSConstants.S_OK;
            try
            {
                // The whole save goes to the controller; the file name, remember flag and format
                // index are ignored. ArgumentException and IOException become E_FAIL, and any
                // other exception propagates.
                controller.Save();
            }
            catch (ArgumentException)
            {
                hr = VSConstants.E_FAIL;
            }
            catch (System.IO.IOException)
            {
                hr = VSConstants.E_FAIL;
            }
            return hr;
        }

        int IVsPersistDocData.IsDocDataDirty(out int pfDirty)
        {
            return ((IPersistFileFormat)this).IsDirty(out pfDirty);
        }

        int IVsPersistDocData.SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            // The out parameters are set first so every early return leaves them defined.
            pbstrMkDocumentNew = null;
            pfSaveCanceled = 0;
            int hr = VSConstants.S_OK;
            switch (dwSave)
            {
                case VSSAVEFLAGS.VSSAVE_Save:
                case VSSAVEFLAGS.VSSAVE_SaveAs:
                case VSSAVEFLAGS.VSSAVE_SaveCopyAs:
                case VSSAVEFLAGS.VSSAVE_SilentSave:
                    {
                        IVsQueryEditQuerySave2 queryEditQuerySave = (IVsQueryEditQuerySave2)GetService(typeof(SVsQueryEditQuerySave));

                        uint qea = 0;
                        // The shell decides here whether the file may be saved; its answer in qea
                        // selects the branch below.
                        hr = queryEditQuerySave.QuerySaveFile(this.fileName, 0, null, out qea);

                        if (ErrorHandler.Failed(hr)) return hr;

                        switch ((tagVSQuerySaveResult)qea)
                        {
                            // The user cancelled, so pfSaveCanceled is set.
                            case tagVSQuerySaveResult.QSR_NoSave_Cancel:
                                // ~0 is -1, all bits set, which the shell reads as true.
                                pfSaveCanceled = ~0;
                                break;

                            case tagVSQuerySaveResult.QSR_NoSave_Continue:
                                // we tell the doc data that save was cancelled,
                                // and return S_OK, so that we don't trash
                                // the rdt edit lock.
                                pfSaveCanceled = ~0;
                                break;

                            case tagVSQuerySaveResult.QSR_SaveOK:
                            case tagVSQuerySaveResult.QSR_ForceSaveAs:
                                {
                                    IVsUIShell shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
                                    // This pane is passed as the doc data, so the shell performs
                                    // the save against it and may fill in a new moniker and cancel
                                    // flag.
                                    hr = shell.SaveDocDataToFile(dwSave, this, fileName, out pbstrMkDocumentNew, out pfSaveCanceled);
                                    if (ErrorHandler.Failed(hr)) return hr;
                                }
                                break;
                            default:
                                // Any query result not listed here raises an exception instead of
                                // returning an HRESULT.
                                throw new NotSupportedException("Unsupported result from QEQS");
                        }
                    }
                    break;
                default:
                    // Other save flags also throw rather than return an error code.
                    throw new ArgumentException("Unsupported Save flag");
            }
            // Success is returned even when the save was cancelled; the caller learns that through
            // pfSaveCanceled.
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.LoadDocData(string pszMkDocument)
        {
            // Loads with mode 0 and not read-only.
            return ((IPersistFileFormat)this).Load(pszMkDocument, 0, 0);
        }

        int IVsPersistDocData.SetUntitledDocPath(string pszDocDataPath)
        {
            // The path passed in is ignored; the document just becomes a clean new one.
            return ((IPersistFileFormat)this).InitNew(0);
        }

        int IVsPersistDocData.GetGuidEditorType(out Guid pClassID)
        {
            return ((IPersistFileFormat)this).GetClassID(out pClassID);
        }

        int IVsPersistDocData.Close()
        {
            if (editorControl != null)
            {
                // The WPF control is closed and the reference dropped.
                editorControl.Close();
                editorControl = null;
            }
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.IsDocDataReloadable(out int pfReloadable)
        {
            // Always reports the document as reloadable; a reload runs Load again with the stored
            // name.
            pfReloadable = 1;
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            return VSConstants.S_OK;
        }

        int IVsPersistDocData.ReloadDocData(uint grfFlags)
        {
            return ((IPersistFileFormat)this).Load(fileName, grfFlags, 0);
        }

        int IVsPersistDocData.OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
        {
            return VSConstants.S_OK;
        }

        #endregion

        private bool CanEditFile()
        {
            return true;
        }

        private void NotifyDocChanged()
        {
            // Without a name there is no running document table entry to look up.
            if (fileName.Length == 0)
            {
                return;
            }

            IVsRunningDocumentTable runningDocTable = (IVsRunningDocumentTable)GetService(typeof(SVsRunningDocumentTable));
            uint cookie;
            int hr = VSConstants.S_OK;
            IVsHierarchy hierarchy;
            uint itemId;
            IntPtr unkDocData;

            // Lock the document
            hr = runningDocTable.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_ReadLock, fileName, out hierarchy, out itemId, out unkDocData, out cookie);
            if (hr != VSConstants.S_OK)
            {
                // A failure is only traced; the notify and unlock calls still run with whatever
                // cookie came back.
                RTCTrace.Msg(TraceLevel.Error, "RtcEditorPane: failed to find and lock " + fileName);
            }

            // Signals a change of the dirty attribute so the shell can query the dirty state
            // again.
            hr = runningDocTable.NotifyDocumentChanged(cookie, (uint)__VSRDTATTRIB.RDTA_DocDataIsDirty);
            if (hr != VSConstants.S_OK)
            {
                RTCTrace.Msg(TraceLevel.Error, "RtcEditorPane: failed to notify document change");
            }

            // Unlock the document.
            int lockHR = runningDocTable.UnlockDocument((uint)_VSRDTFLAGS.RDT_ReadLock, cookie);
            if (lockHR != VSConstants.S_OK)
            {
                RTCTrace.Msg(TraceLevel.Error, "RtcEditorPane: failed to unlock document");
            }

            // Release the unknown pointer.
            if (unkDocData != IntPtr.Zero)
            {
                // The IUnknown returned by FindAndLockDocument carries a COM reference that must
                // be released here.
                Marshal.Release(unkDocData);
            }
        }

        internal RtcTabbedEditorControl InitializeEditor(DependencyObject parent, RtcEditViewController controller, String header, Uri image, string id, bool simple)
        {
            // Storing the controller is what later lets Save work.
            this.controller = controller;
            editorControl.Initialize(simple, header, image, controller, parent);
            editorControl.DocumentId = id;
            return editorControl;
        }

        #region  IOleCommandTarget Members

        int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            // A null command array is rejected with E_INVALIDARG.
            if (prgCmds == null)
            {
                return VSConstants.E_INVALIDARG;
            }

		    // Only the first command is examined, and only within the standard VSStd2K command
		    // group.
		    if (pguidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID) 
            {
			    switch (prgCmds[0].cmdID)
                {
				    case 1610:
				    case 1642:
					    // For these two command ids the command is marked supported but invisible,
					    // with the enabled bit cleared, so it is hidden in this editor.
					    OLECMDF flags = OLECMDF.OLECMDF_SUPPORTED;
					    flags |= OLECMDF.OLECMDF_INVISIBLE;
                        flags &= ~OLECMDF.OLECMDF_ENABLED;
                        prgCmds[0].cmdf = (uint)flags;
                        return VSConstants.S_OK;
			    }
            }

            // To indicate that we modified the first OLECMD from within our IOleCommandTarget
            // implementation we should return VSConstants.S_OK.  If we don't modify the first OLECMD
            // here we should return OLECMDERR_E_UNKNOWNGROUP to allow default processing to 
            // handle the cases where the IOleCommandTarget in this implementation doesn't 
            // recognize the pguidCmdGroup
            return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_UNKNOWNGROUP;
        }

        #endregion
    }
}
