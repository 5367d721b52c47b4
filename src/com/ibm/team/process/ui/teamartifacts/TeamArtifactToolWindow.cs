/*
 * Provides a Visual Studio tool window pane that hosts a WPF user control and also answers the
 * shell as a UI hierarchy and as a persistence hierarchy for editor items. The constructor sets
 * the caption and tab bitmap, then creates the control and gives it a back-reference to the pane.
 * Most IVsUIHierarchy members are stubs that return S_OK with empty or nil outputs. GetProperty
 * does the real work: it returns fixed values for a few properties and resolves captions of
 * non-root items through the editor manager's controller for that item id. IsItemDirty and
 * SaveItem forward to the IVsPersistDocData behind the unknown pointer the shell passes in, and
 * GuidList collects the package, command set and editor factory GUIDs as both strings and parsed
 * Guid values.
 */
using System;
using System.Linq;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using System.Diagnostics;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("083f051d-4b7f-49be-9539-e1d7c838b257")]
    public class TeamArtifactToolWindow : WpfToolWindowPane, IVsUIHierarchy, IVsPersistHierarchyItem
    {
        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public TeamArtifactToolWindow()
            :
            base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = TeamArtifactsResources.ToolWindowTitle;
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;

            m_control = new TeamArtifactTWUserControl();
            // The back-reference lets the control reach the pane that hosts it; it is set before
            // the control becomes the pane's Content.
            m_control.ParentToolWindowPane = this;

            this.Content = m_control;
        }

        /// <summary>
        /// Returns the hosted control typed as DependencyObject, or null only if m_control has not
        /// been assigned.
        /// </summary>
        public DependencyObject GetTeamArtifactUserControl()
        {
            if (m_control != null)
            {
                return m_control as DependencyObject;
            }
            return null;
        }

        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
        {
            // No sink is stored and the cookie is always 0, so any hierarchy event subscriber
            // never receives events from this pane.
            pdwCookie = 0;
            return VSConstants.S_OK;
        }

        public int Close()
        {
            return VSConstants.S_OK;
        }

        public int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            return VSConstants.S_OK;
        }

        public int GetCanonicalName(uint itemid, out string pbstrName)
        {
            // Every item reports an empty canonical name, and ParseCanonicalName below never maps
            // a name back to an item.
            pbstrName = String.Empty;
            return VSConstants.S_OK;
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            return VSConstants.S_OK;
        }

        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
        {
            ppHierarchyNested = IntPtr.Zero;
            // VSITEMID_NIL with a zero pointer tells the shell that no item has a nested
            // hierarchy.
            pitemidNested = VSConstants.VSITEMID_NIL;
            return VSConstants.S_OK;
        }

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            try
            {
                // pvar starts null so that any property with no case below, or a case that yields
                // null, ends at the DISP_E_MEMBERNOTFOUND return.
                pvar = null;

                switch ((__VSHPROPID)propid)
                {
                    // These three flags report true for any item id, including the root.
                    case __VSHPROPID.VSHPROPID_ShowOnlyItemCaption:
                    case __VSHPROPID.VSHPROPID_AllowEditInRunMode:
                    case __VSHPROPID.VSHPROPID_CanBuildFromMemory:
                        pvar = true;
                        break;

                    case __VSHPROPID.VSHPROPID_ParentHierarchy:
                        // The root has no parent, so it reports the property as not found; every
                        // other item names this pane as its parent, making the pane itself the
                        // hierarchy that owns the items.
                        if (itemid == VSConstants.VSITEMID_ROOT)
                        {
                            return VSConstants.DISP_E_MEMBERNOTFOUND;
                        }
                        pvar = this;
                        break;

                    case __VSHPROPID.VSHPROPID_CmdUIGuid:
                        // This is the Guid attribute on this class, the same value as
                        // GuidList.guidToolWindowPersistanceString.
                        pvar = typeof(TeamArtifactToolWindow).GUID;
                        break;

                    case __VSHPROPID.VSHPROPID_IconHandle:
                        pvar = TeamArtifactsResources.RTCPackage.Handle;
                        break;

                    case __VSHPROPID.VSHPROPID_Caption:
                    case __VSHPROPID.VSHPROPID_SaveName:
                        // The root gets the fixed resource caption, while any other item id is
                        // treated as an editor controller id; for example itemid 5 returns
                        // GetControllerById(5).GetCaption(), and if that lookup throws, the catch
                        // below returns S_FALSE.
                        switch (itemid)
                        {
                            case VSConstants.VSITEMID_ROOT:
                                pvar = TeamArtifactsResources.RATIONAL_TEAM_CONCERT_CAPTION;
                                break;
                            default:
                                pvar = RtcEditorManager.DefaultInstance.GetControllerById(itemid).GetCaption();
                                break;
                        }
                        break;
                    default:
                        break;
                }

                // A null result also covers a controller caption that comes back null, which is
                // reported as not found rather than as an empty caption.
                if (pvar == null)
                {
                    return VSConstants.DISP_E_MEMBERNOTFOUND;
                }
                else
                {
                    return VSConstants.S_OK;
                }
            }
            catch (Exception)
            {
                // Failures are logged with both ids and reported as S_FALSE, a success code, with
                // pvar null instead of an error HRESULT.
                RTCTrace.Msg(TraceLevel.Error, String.Format("TeamArtifactToolWindow: Error getting property for item {0} property {1}", itemid, propid));
                pvar = null;
                return VSConstants.S_FALSE;
            }
        }

        public int GetSite(out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP)
        {
            // Package is cast to Shell.Package, which implements the OLE IServiceProvider; if
            // Package is not a Shell.Package, ppSP is null but S_OK is still returned.
            ppSP = this.Package as Microsoft.VisualStudio.Shell.Package;
            return VSConstants.S_OK;
        }

        public int ParseCanonicalName(string pszName, out uint pitemid)
        {
            pitemid = VSConstants.VSITEMID_NIL;
            return VSConstants.S_OK;
        }

        public int QueryClose(out int pfCanClose)
        {
            // Always allows the hierarchy to close.
            pfCanClose = 1;
            return VSConstants.S_OK;
        }

        public int QueryStatusCommand(uint itemid, ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return VSConstants.S_OK;
        }

        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid)
        {
            return VSConstants.S_OK;
        }

        public int SetProperty(uint itemid, int propid, object var)
        {
            return VSConstants.S_OK;
        }

        public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
        {
            // The given provider is ignored; GetSite reads the pane's Package instead.
            return VSConstants.S_OK;
        }

        public int UnadviseHierarchyEvents(uint dwCookie)
        {
            return VSConstants.S_OK;
        }

        public int Unused0()
        {
            return VSConstants.S_OK;
        }

        public int Unused1()
        {
            return VSConstants.S_OK;
        }

        public int Unused2()
        {
            return VSConstants.S_OK;
        }

        public int Unused3()
        {
            return VSConstants.S_OK;
        }

        public int Unused4()
        {
            return VSConstants.S_OK;
        }


        public int IsItemDirty(uint itemid, IntPtr punkDocData, out int pfDirty)
        {
            // Wraps the native pointer as a runtime callable wrapper and casts it, which throws if
            // the pointer is zero or the object does not implement IVsPersistDocData.
            IVsPersistDocData pdd = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);

            int hr = pdd.IsDocDataDirty(out pfDirty);

            // A non-S_OK HRESULT is only logged as a warning; it is still returned unchanged along
            // with whatever dirty flag the document data set.
            if (hr != VSConstants.S_OK)
            {
                RTCTrace.Msg(TraceLevel.Warning, "TeamArtifactToolWindow: is item dirty returned an error " + hr);
            }

            return hr;
        }

        public int SaveItem(VSSAVEFLAGS dwSave, string pszSilentSaveAsName, uint itemid, IntPtr punkDocData, out int pfCanceled)
        {
            IVsPersistDocData pdd = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);

            // The new document moniker produced by SaveDocData is discarded; only the cancel flag
            // and the HRESULT reach the caller.
            string pbstrMkDocumentNew = null;
            return pdd.SaveDocData(dwSave, out pbstrMkDocumentNew, out pfCanceled);
        }

        private TeamArtifactTWUserControl m_control;
        private ElementHost m_host;
    }

    /// <summary>
    /// Holds the package, command set and editor factory identifiers shared with the rest of the
    /// package.
    /// </summary>
    static class GuidList
    {
        public const string guidTeamArtifactPkgString = "e3d45b5d-7b6a-48ec-a368-2715ea70f57f";
        public const string guidTeamArtifactCmdSetString = "9ffbb50c-327d-4eb5-ac03-dbccf5b8fa86";
        /// <summary>
        /// Equal to the Guid attribute on TeamArtifactToolWindow, so the persisted tool window and
        /// this constant refer to the same identity.
        /// </summary>
        public const string guidToolWindowPersistanceString = "083f051d-4b7f-49be-9539-e1d7c838b257";
        public const string guidFeedsCmdSetString = "dc669942-1c37-4dcb-9cee-a9fe621accb1";
        public const string guidRTCDebugViewCmdSetString = "FC86FC16-AB09-4054-8D2F-439B7576DAF9";
        public const string guidTeamDashboardCmdSetString = "D1CD384A-8E0D-4e43-BFD7-35195697EE3D";
        public const string guidTeamAdvisorCmdSetString = "ADF1BF21-92DD-4820-A341-F52B244A7240";
        public const string guidRtcEditorCmdSetString = "4f0e8316-3c15-44d9-a586-9dde25b72a54";
        public const string guidRtcEditorFactoryString = "017fc19a-2606-4c8f-8f51-1340396be746";

        /// <summary>
        /// Each Guid is parsed once from the string constant above it when the class is
        /// initialized, so the string and Guid forms always carry the same value.
        /// </summary>
        public static readonly Guid guidTeamArtifactPkg = new Guid(guidTeamArtifactPkgString);
        public static readonly Guid guidTeamArtifactCmdSet = new Guid(guidTeamArtifactCmdSetString);
        public static readonly Guid guidToolWindowPersistance = new Guid(guidToolWindowPersistanceString);
        public static readonly Guid guidFeedsCmdSet = new Guid(guidFeedsCmdSetString);
        public static readonly Guid guidRTCDebugViewCmdSet = new Guid(guidRTCDebugViewCmdSetString);
        public static readonly Guid guidTeamDashboardCmdSet = new Guid(guidTeamDashboardCmdSetString);
        public static readonly Guid guidTeamAdvisorCmdSet = new Guid(guidTeamAdvisorCmdSetString);
        public static readonly Guid guidRtcEditorCmdSet = new Guid(guidRtcEditorCmdSetString);
        public static readonly Guid guidRtcEditorFactory = new Guid(guidRtcEditorFactoryString);
    };
}
