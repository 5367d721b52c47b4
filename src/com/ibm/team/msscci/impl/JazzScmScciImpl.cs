using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.msscci.common.@internal;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.msscci.common.ui.dialogs;
using com.ibm.team.msscci.common.ui.tray;
using com.ibm.team.msscci.common.util;
using com.ibm.team.msscci.@internal;
using SessionDataCache = com.ibm.team.msscci.@internal.SessionDataCache;
using com.ibm.team.msscci.operations;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.util;
using MsscciUtil = com.ibm.team.msscci.util.MsscciUtil;
using TraceLogUtil = com.ibm.team.msscci.util.TraceLogUtil;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.historyview.menucontributions;
using com.ibm.team.scm.ui.historyview.standalone;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.menucontributions;
using com.ibm.team.scm.workitem;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.msscci.impl
{
    /// <summary>
    /// ComVisible with a fixed Guid lets a native host create this class through COM; the Guid is
    /// the class identity that registrations refer to, so changing it breaks any existing
    /// registration.
    /// </summary>
    [ComVisible(true)]
    [Guid("2A751800-D789-466B-A889-99563EDEBB8F")]
    public class JazzScmScciImpl : IJazzScmScciPlus
    {
        /// <summary>
        /// Handed to the host as the maximum comment length through pCommentLen in SccInitialize,
        /// which reports a checkout comment length of 0 at the same time.
        /// </summary>
        protected const int JAZZ_SCM_SCCI_COMMENT_LEN = 4096;

        // MS-SCCI result codes
        private const int SCC_OK = 0;
        /// <summary>
        /// Informational codes are positive and error codes negative, with SCC_OK at zero; the
        /// operation-specific results of CheckoutOperation, CheckInDeliverOperation and the other
        /// operations are mapped onto these before an Scc* method returns.
        /// </summary>
        private const int SCC_I_OPERATIONCANCELED = 2;
        private const int SCC_I_FILENOTAFFECTED = 4;
        private const int SCC_I_FILEDIFFERS = 6;
        private const int SCC_E_NOTCHECKEDOUT = -4;
        private const int SCC_E_ALREADYCHECKEDOUT = -5;
        private const int SCC_E_FILEISLOCKED = -6;
        private const int SCC_E_FILEOUTEXCLUSIVE = -7;
        private const int SCC_E_CHECKINCONFLICT = -9;
        private const int SCC_E_FILEALREADYEXISTS = -10;
        private const int SCC_E_FILENOTCONTROLLED = -11;
        private const int SCC_E_OPNOTSUPPORTED = -14;
        private const int SCC_E_NONSPECIFICERROR = -15;
        private const int SCC_E_OPNOTPERFORMED = -16;
        private const int SCC_E_TYPENOTSUPPORTED = -17;
        private const int SCC_E_INVALIDUSER = -21;
        private const int SCC_E_PROJECTALREADYOPEN = -22;
        private const int SCC_E_INVALIDFILEPATH = -24;
        private const int SCC_E_PROJNOTOPEN = -25;
        private const int SCC_E_FILENOTEXIST = -28;
        private const int SCC_E_CONNECTIONFAILURE = -29;
 
        /// <summary>
        /// Descriptive comment about the
        /// Source Control Provider
        /// </summary>
        public static readonly string JAZZ_SCM_SCCI_PROVIDER_NAME = "Jazz MS-SCCI Provider";

        /// <summary>
        /// Raised by OnInstanceShutdown from the finally block of SccUninitialize, so subscribers
        /// hear about the shutdown even when uninitialization threw.
        /// </summary>
        public event EventHandler<EventArgs> InstanceShutdownEvent;

        /// <summary>
        /// Unique key associated with this instance. Used
        /// to register with the tray application
        /// </summary>
        public int UniqueKey { get; private set; }

        /// <summary>
        /// Name of the MS-SCCI provider
        /// </summary>
        public static string SccName
        {
            get
            {
                return JazzScmScciImpl.JAZZ_SCM_SCCI_PROVIDER_NAME;
            }
        }

        /// <summary>
        /// Returned through auxProjectPath by SccGetProjPath and SccOpenProject; a successful
        /// disconnect in either method replaces it with an empty string.
        /// </summary>
        public static readonly string JAZZ_SCM_SCCI_AUXILIARY_PROJECT_PATH = "Jazz MS-SCCI Source Control Provider";

        /// <summary>
        /// Source of UniqueKey values: SccInitialize post-increments it, so the first initialized
        /// instance gets 0, the next 1, and so on. Within this class only the static constructor
        /// sets it back to 0.
        /// </summary>
        public static int s_uniqueKey;

        /// <summary>
        /// Instances with an open project, keyed by UniqueKey: SccOpenProject adds this instance on
        /// success and SccCloseProject removes it. Its count drives shared cleanup, because when it
        /// reaches zero the sandbox is unset and SessionDataCache reset, and an open that finds it
        /// empty starts a new SessionDataCache sandbox.
        /// </summary>
        public static IDictionary<int, IJazzScmScci> s_activeInstances;

        /// <summary>
        /// Per-project session context created by a successful SccOpenProject with the project
        /// path, handed to the checkout, check-in, share, remove and rename operations, and set to
        /// null on close. SccGetCommandOptions stores a remembered work item ID in it.
        /// </summary>
        protected SessionDataCache m_sessionData;

        /// <summary>
        /// Instance lifecycle: UNKNOWN until SccInitialize, INITIALIZED while no project is open,
        /// CONNECTED between a successful SccOpenProject and the matching SccCloseProject.
        /// </summary>
        protected enum EJazzScmScciState
        {
            JAZZ_SCM_SCCI_STATE_UNKNOWN = 0,
            JAZZ_SCM_SCCI_STATE_INITIALIZED,
            JAZZ_SCM_SCCI_STATE_CONNECTED
        }

        /// <summary>
        /// Set to UNKNOWN by the constructor and changed only by SccInitialize, SccOpenProject,
        /// SccCloseProject and SccUninitialize.
        /// </summary>
        protected EJazzScmScciState m_state;

        // The IDE's process id that SccInitialize was given, registered with the tray application.
        protected int m_processId;

        /// <summary>
        /// Runs once before the first use of the class: names the trace file prefix, installs the
        /// client environment providers, applies the stored global trace level, sets the assembly
        /// trace level, creates the shared instance table and registers menu contributions. The
        /// setup helpers and the singleton block at the end catch and trace their own exceptions,
        /// so a failure inside them does not surface as a type initialization error.
        /// </summary>
        static JazzScmScciImpl()
        {
            com.ibm.team.foundation.core.tracing.Logger.FileNamePrefix = "msscci";
            SetClientEnvironments();
            // Seeds the logger's trace switch from the GlobalTraceLevel preference, which
            // GetUserPreference and SetUserPreference read and write as a number from 0 to 4.
            com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level = MsScciPreferenceManager.DefaultInstance.SccPreferences.GlobalTraceLevel;
            // Default assembly trace level; the JAZZ_SCM_SCCI_TRACE_LEVEL environment variable
            // read next can override it.
            RTCTrace.AssemblyTraceLevel = System.Diagnostics.TraceLevel.Verbose;
            string sAssemblyTraceLevel = Environment.GetEnvironmentVariable("JAZZ_SCM_SCCI_TRACE_LEVEL");
            int iAssemblyTraceLevel;
            // Only a value that parses as an integer overrides the default, and it is clamped into
            // the TraceLevel range Off (0) to Verbose (4). For example "7" becomes Verbose, "-2"
            // becomes Off, "3" stays Info, and "abc" leaves the Verbose default in place.
            if (!String.IsNullOrEmpty(sAssemblyTraceLevel) && Int32.TryParse(sAssemblyTraceLevel, out iAssemblyTraceLevel))
            {
                if (iAssemblyTraceLevel < (int)System.Diagnostics.TraceLevel.Off)
                {
                    iAssemblyTraceLevel = (int)System.Diagnostics.TraceLevel.Off;
                }
                else if (iAssemblyTraceLevel > (int)System.Diagnostics.TraceLevel.Verbose)
                {
                    iAssemblyTraceLevel = (int)System.Diagnostics.TraceLevel.Verbose;
                }
                RTCTrace.AssemblyTraceLevel = (System.Diagnostics.TraceLevel) iAssemblyTraceLevel;
            }

            // Created here so all instances share one table; the key counter starts at 0 for the
            // first SccInitialize.
            s_activeInstances = new Dictionary<int, IJazzScmScci>();
            JazzScmScciImpl.s_uniqueKey = 0;
            SetMenuContributions();

            // Reads these DefaultInstance properties and contributes the pending changes filters
            // at load time; any exception is traced and swallowed so the static constructor still
            // completes.
            try {
                DeliverFeedSynchronizer feedSynchronizer = DeliverFeedSynchronizer.DefaultInstance;
                SandboxHistoryManager sandboxHistoryManager = SandboxHistoryManager.DefaultInstance;
                PendingChangesFilterProvider.ContributeFilters();
            } catch (Exception e) {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Points the shared client environment at this provider's implementations: client context,
        /// install registry, preference store, language provider, UI provider and file-open
        /// utility. It then applies the language preference to string culture and subscribes
        /// PropertyChangedCb so later language changes are applied as well. Called from the static
        /// constructor, so the subscription is made once per load.
        /// </summary>
        private static void SetClientEnvironments()
        {
            try
            {
                com.ibm.team.foundation.core.client.ClientEnvironment.ClientContext = com.ibm.team.foundation.core.client.ClientContext.MSSCCI;
                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentApplicationInstallRegistry = new com.ibm.team.msscci.common.clientenv.InstallRegistryProvider();
                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentApplicationPreferencesStore = new com.ibm.team.msscci.common.clientenv.ApplicationPreferencesStore();
                com.ibm.team.foundation.core.client.ClientEnvironment.CurrentLanguageProvider = new com.ibm.team.msscci.clientenv.LanguageProvider();
                com.ibm.team.foundation.ui.client.ClientUIEnvironment.CurrentClientUIProvider = new com.ibm.team.msscci.common.clientenv.MsscciClientUIProvider();
                // The file-open utility is replaced only when the current one is not already an
                // MsscciFileOpenUtility, so an existing object of that type is kept.
                if (!(com.ibm.team.scm.ui.ScmClientUIEnvironment.CurrentFileOpenUtility is com.ibm.team.msscci.common.clientenv.MsscciFileOpenUtility))
                {
                    com.ibm.team.scm.ui.ScmClientUIEnvironment.CurrentFileOpenUtility = new com.ibm.team.msscci.common.clientenv.MsscciFileOpenUtility();
                }
                // Applies the UseWinLanguageForUI preference now; PropertyChangedCb repeats this
                // whenever the language preference changes.
                StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);
                MsScciPreferenceManager.DefaultInstance.PropertyChanged += PropertyChangedCb;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Reacts only to changes of the language preference; null event data and any other
        /// property name are ignored.
        /// </summary>
        private static void PropertyChangedCb(object sender, System.ComponentModel.PropertyChangedEventArgs propChangedData)
        {
            if ((propChangedData != null) && (propChangedData.PropertyName == MsScciLanguagePreference.PREFERENCE_LANGUAGE))
            {
                StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);
            }
        }

        /// <summary>
        /// Registers the context-menu actions for change sets, resources, files, workspaces and
        /// components in the shared MenuContributionRegistry. A type can carry several
        /// contributions, and ReplaceInFlowTargetMenuContribution is registered for both workspaces
        /// and components. An exception stops the remaining registrations and is only traced.
        /// </summary>
        private static void SetMenuContributions()
        {
            try 
            {
                ScmWorkItemsContributionsInitializer scmWorkItemsInitializer = ScmWorkItemsContributionsInitializer.DefaultInstance;

                MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;

                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new OpenChangeSetInWebMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ResourceWrapper), new IgnoreMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ResourceWrapper), new UnIgnoreMenuContribution());
                // Discard is the one contribution here that takes the shared
                // FilesystemOperationContextManager as an argument.
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new DiscardChangeSetMenuContribution(FilesystemOperationContextManager.DefaultInstance));
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new CopyUrlTextChangeSetMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new EditChangeSetCommentMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new ReverseChangeSetMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.filesystem.common.wrappers.FileItemWrapper), new LockResourcesMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.filesystem.common.wrappers.FileItemWrapper), new UnlockResourcesMenuContribution());

                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.WorkspaceWrapper), new ReplaceInFlowTargetMenuContribution());

                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ComponentWrapper), new ComponentReplaceWithMenuContribution());
                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ComponentWrapper), new ReplaceInFlowTargetMenuContribution());

                registry.AddContextMenuContribution(typeof(com.ibm.team.scm.common.wrappers.ChangeSetWrapper), new OslcChangeSetMenuContribution());
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Starts in UNKNOWN, so state-checking calls are refused until SccInitialize, and clears
        /// the text-out callback pointer in HostToolInfo; SccOpenProject sets it again from its
        /// pTextOutProc argument.
        /// </summary>
        public JazzScmScciImpl()
        {
            m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN;
            HostToolInfo.DefaultInstance.SetLpTextOutProc(IntPtr.Zero);
        }

        /// <summary>
        /// Only traces that the instance is being finalized; it does not close the project,
        /// unregister from the tray application or leave s_activeInstances. If tracing throws, a
        /// console message is written instead so the finalizer itself does not throw.
        /// </summary>
        ~JazzScmScciImpl()
        {
            try
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Instance being finalized");
            }
            catch (Exception)
            {
                System.Console.Out.WriteLine("~JazzScmScciImpl(): Instance finalized. Error writing to trace file");
            }
        }

        /// <summary>
        /// This function has no pre-condition and sets no operation context.
        /// </summary>
        public virtual int SccGetVersion()
        {
            // Packs 1 into the high 16 bits and 3 into the low 16 bits: (1 << 16) | 3 is
            // 0x00010003, or 65539.
            return (1 << 16) | 3;
        }

        /// <summary>
        /// At this point there is no context, since the open-project function will fill in
        /// the session-related details.
        /// 
        /// This function has no pre-condition and sets no operation context
        /// </summary>
        public virtual int SccInitialize(IntPtr hWnd,
                                string callerName,
                                ref string sccName, ref uint sccCaps,
                                ref string auxPathLabel,
                                ref int pCheckoutCommentLen,
                                ref int pCommentLen,
                                int processId = 0)
        {
            // Records the host's name, window and process id, fills in the provider name,
            // capability mask and comment lengths, and moves the instance to INITIALIZED with a
            // fresh UniqueKey. A second call while INITIALIZED returns SCC_OK with the ref
            // arguments as the caller passed them; a call while CONNECTED returns
            // SCC_E_OPNOTSUPPORTED.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccInitialize", new Object[] { hWnd, callerName });
                
                // Validate inputs
                if (String.IsNullOrEmpty(callerName) || (sccName == null) || (auxPathLabel == null))
                {
                    // A null or empty caller name, or a null sccName or auxPathLabel, fails before
                    // any state changes; because this return is inside the try, the finally block
                    // still traces the unchanged ref values.
                    return SCC_E_NONSPECIFICERROR;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    // ToolName is later passed to the tray application when SccOpenProject
                    // registers, and ClientHWnd is the window later calls store and use.
                    HostToolInfo.DefaultInstance.ToolName = callerName;
                    HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
                    // A processId of 0 means the host did not pass one, so the id of the current
                    // process is used; SccOpenProject passes this value to the tray application.
                    m_processId = processId != 0 ? processId : System.Diagnostics.Process.GetCurrentProcess().Id;

                    // Out values for the host: the provider name, an empty auxiliary path label, a
                    // checkout comment length of 0 and a comment limit of
                    // JAZZ_SCM_SCCI_COMMENT_LEN (4096).
                    sccName = JazzScmScciImpl.JAZZ_SCM_SCCI_PROVIDER_NAME;
                    auxPathLabel = String.Empty;
                    pCheckoutCommentLen = 0;
                    pCommentLen = JAZZ_SCM_SCCI_COMMENT_LEN;
                    // Fixed capability bits returned to the host, which uses them to pick the
                    // commands it offers, so changing a bit changes which Scc* methods get called.
                    sccCaps = 0x7A08B1FFu;

                    m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED;
                    // Post-increment: the first initialized instance gets key 0 and leaves
                    // s_uniqueKey at 1. The key identifies this instance in s_activeInstances and
                    // to the tray application.
                    UniqueKey = JazzScmScciImpl.s_uniqueKey++;
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose,
                        String.Format("SccInitialize: UniqueKey = {0}", UniqueKey));
                    resultCode = SCC_OK;
                }
                else if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    // Repeated initialization is accepted without a new key or new out values,
                    // because the assignments above run only from UNKNOWN.
                    resultCode = SCC_OK;
                }
                else
                {
                    // CONNECTED: re-initializing while a project is open is refused.
                    resultCode = SCC_E_OPNOTSUPPORTED;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                // Any exception becomes SCC_E_NONSPECIFICERROR after tracing, and m_state keeps
                // whatever value it had when the exception was thrown.
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccInitialize", resultCode, new Object[] { sccName, sccCaps, auxPathLabel, pCheckoutCommentLen, pCommentLen });
            }
            return resultCode;
        }

        /// <summary>
        /// This function immediately precedes unloading the SCC provider DLL.
        /// 
        /// This function has no pre-condition and sets no operation context
        /// </summary>
        public virtual int SccUninitialize()
        {
            // Returns the instance to UNKNOWN, closing its project first if one is open, and
            // releases the shared sandbox, host data and session cache when no instance has a
            // project open. OnInstanceShutdown runs in the finally block, so InstanceShutdownEvent
            // fires on every exit, including after an exception.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccUninitialize", new Object[] { });
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN;
                }
                else if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_CONNECTED)
                {
                    // SccCloseProject must run while the state is still CONNECTED, because it
                    // returns SCC_E_PROJNOTOPEN in INITIALIZED; it also removes this instance from
                    // s_activeInstances before the count test below.
                    SccCloseProject();
                    m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN;
                }

                // Counts the open projects of all instances, not just this one, so while another
                // instance keeps a project open the shared sandbox, HostToolInfo and
                // SessionDataCache are left in place.
                if (s_activeInstances.Count <= 0)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "SccUninitialize(): No active instances. Unsetting the sandbox");
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                    HostToolInfo.DefaultInstance.Reset();
                    m_sessionData = null;
                    SessionDataCache.Reset();
                }
                resultCode = SCC_OK;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                // Runs even when uninitialization threw, and before the end-of-operation trace.
                OnInstanceShutdown();
                TraceLogUtil.OperationEnd("SccUninitialize", resultCode, new Object[] { });
            }

            return resultCode;
        }

        /// <summary>
        /// Calls each subscriber separately through the invocation list, so a handler that throws
        /// is traced and the remaining handlers still run. Because DynamicInvoke is used, a
        /// handler's exception arrives wrapped in a TargetInvocationException.
        /// </summary>
        public virtual void OnInstanceShutdown()
        {
            if (InstanceShutdownEvent != null)
            {
                Delegate[] eventHandlers = InstanceShutdownEvent.GetInvocationList();
                foreach (EventHandler<EventArgs> eventHandler in eventHandlers)
                {
                    try
                    {
                        eventHandler.DynamicInvoke(this, new EventArgs());
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while notifying InstanceShutdownEvent: " + e.Message);
                        RTCTrace.Exception(e);
                    }
                }
            }
        }

        /// <summary>
        /// This function does not set an operation context.It can prompt the user and
        /// change the project state, but it is effectively a pre-context-setting
        /// function that returns to caller when it finishes.
        /// </summary>
        public virtual int SccGetProjPath(IntPtr hWnd, ref string user, ref string projectName, ref string localProjectPath, 
                                      ref string auxProjectPath, bool allowChangePath, ref bool pbNew)
        {
            // Lets the host choose or confirm a project folder and reports the project name and
            // auxiliary path. When the host marks the project as new and the folder lies in a
            // sandbox, it may set that sandbox for the duration of the call and, for a shared
            // project the user agrees to disconnect, disconnect it and report pbNew = true. The
            // successful flag records that this call set the sandbox, so the finally block can
            // unset it again.
            int resultCode = SCC_OK;
            bool successful = false;
            try
            {
                TraceLogUtil.OperationStart("SccGetProjPath", new Object[] { hWnd, user, projectName, localProjectPath, auxProjectPath, allowChangePath, pbNew });

                // Validate inputs
                if ((user == null) || (projectName == null) || (String.IsNullOrEmpty(localProjectPath)) || (auxProjectPath == null))
                {
                    // Returns like this one happen inside the try, so the finally block still
                    // traces the result and the ref values.
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                bool isPathValid = false;
                string projectSandbox = null;
                bool isNew = false;


                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    // Only an uninitialized instance is refused; the rest of the method runs in
                    // both INITIALIZED and CONNECTED.
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Validations around project path and allowChangePath
                isPathValid = MsscciUtil.ValidateProjectPath(localProjectPath);

                // An invalid path is acceptable only when the host allows a change of path, in
                // which case a folder browser is shown below.
                if (!isPathValid && (!allowChangePath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Fetch the already set sandbox, we need to ensure we don't change
                //  it... Today SCC doesn't handle "change current sandbox" very well...
                string sandboxPath = FilesystemClient.DefaultInstance.CurrentSandbox;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format("Already set sandbox = '{0}'", String.IsNullOrEmpty(sandboxPath) ? "" : sandboxPath));

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // The folder picker is rooted at My Computer; Cancel returns
                // SCC_I_OPERATIONCANCELED, and OK keeps the chosen folder only if it passes
                // ValidateProjectPath.
                if (!isPathValid)
                {
                    // Ask for a new project path
                    localProjectPath = String.Empty;
                    FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                    folderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (MsscciUtil.ValidateProjectPath(folderDialog.SelectedPath))
                        {
                            localProjectPath = folderDialog.SelectedPath;
                        }
                    }
                    else
                    {
                        // User cancelled
                        return resultCode = SCC_I_OPERATIONCANCELED;
                    }
                }

                // Operation is considered a success once project path is selected
                resultCode = SCC_OK;

                // From here the call counts as a success: the auxiliary path becomes the provider
                // constant, the project name is derived from localProjectPath by
                // PathUtil.GetFileNameFromPath, and the user name is cleared.
                auxProjectPath = JAZZ_SCM_SCCI_AUXILIARY_PROJECT_PATH;
                projectName = com.ibm.team.foundation.dtos.PathUtil.GetFileNameFromPath(localProjectPath);
                user = String.Empty;
                // The caller's pbNew is kept in isNew and the out value reset to false; only a
                // successful disconnect below sets it back to true.
                isNew = pbNew;
                pbNew = false;

                projectSandbox = MsscciUtil.GetSandboxPath(localProjectPath);
                // Nothing more is done for a project the host did not mark as new, or for a folder
                // GetSandboxPath finds no sandbox for; both return SCC_OK.
                if (!isNew || String.IsNullOrEmpty(projectSandbox))
                {
                    return resultCode;
                }

                // Validations around already set sandbox
                if (!String.IsNullOrEmpty(sandboxPath))
                {
                    // A sandbox that is already set must be the one holding this project;
                    // otherwise the call stops without touching the sandbox.
                    if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { localProjectPath }, sandboxPath))
                    {
                        TraceLogUtil.TraceError(
                            String.Format("Attempting to set a sandbox to a different location " +
                            "from already set. This is not supported. Already set sandbox: {0}", sandboxPath));
                        
                        // return SCC_E_OPNOTSUPPORTED here
                        //  This is because, the designer window caches the sccname, etc and later uses invalid project path
                        return resultCode = SCC_E_OPNOTSUPPORTED;
                    }
                }

                // Only when no sandbox is set does this call set the project's own sandbox, and
                // successful then makes the finally block unset it, so the process ends the call
                // with no sandbox as it began. A sandbox that was already set is used as is and
                // left set.
                if (String.IsNullOrEmpty(sandboxPath))
                {
                    // Valid scenarios:
                    //  None previously set
                    TraceLogUtil.TraceVerbose(String.Format("Attempting to set the sandbox path to '{0}'", projectSandbox));
                    
                    SetSandboxArguments setSandboxArgs = new SetSandboxArguments();
                    setSandboxArgs.SandboxPath = projectSandbox;

                    SetSandboxOperation setSandboxOperation = new SetSandboxOperation(JazzScmScciResourcesUtil.SettingSandbox);
                    int resultStatus = setSandboxOperation.Execute(setSandboxArgs);
                    if (resultStatus != BaseOperation.OPERATION_OK)
                    {
                        TraceLogUtil.TraceError("Error setting sandbox");
                        // A cancelled SetSandboxOperation maps to SCC_I_OPERATIONCANCELED; any
                        // other failure maps to SCC_E_INVALIDFILEPATH.
                        resultCode = (resultStatus == BaseOperation.OPERATION_CANCELLED) ? SCC_I_OPERATIONCANCELED : SCC_E_INVALIDFILEPATH;
                        return resultCode;
                    }
                    successful = true;
                }

                // Disconnect is supported only for shared projects
                ResourcePropertyData resourceProperties = ResourcePropertyData.GetResourceProperties(localProjectPath, projectSandbox, false, null);
                if (resourceProperties == null)
                {
                    TraceLogUtil.TraceError("Error fetching Project Properties");
                    return resultCode = SCC_E_OPNOTPERFORMED;
                }
                if (!resourceProperties.IsShared)
                {
                    TraceLogUtil.TraceInfo(String.Format("Project {0} is not shared", localProjectPath));
                    return resultCode;
                }

                // Prompt the user for disconnect operation
                string shareRootFileName = SandboxUtil.GetShareRoot(projectSandbox, localProjectPath);
                // The confirmation names the project's share root and defaults to Yes; any answer
                // other than Yes returns SCC_I_OPERATIONCANCELED without disconnecting.
                BasicMessageDialog dialog = new BasicMessageDialog(null, JazzScmScciResourcesUtil.DisconnectProjectConfirmation_DialogTitle,
                    String.Format(JazzScmScciResourcesUtil.DisconnectProjectConfirmation_DialogMessage, shareRootFileName), SystemIcons.Question,
                    BasicMessageDialog.Yes_No, MessageBoxResult.Yes);

                WPFUtil.ShowModalDialog(dialog);
                if (dialog.Result != MessageBoxResult.Yes)
                {
                    // User cancelled
                    return resultCode = SCC_I_OPERATIONCANCELED;
                }

                // Ensure repo connection so we can disconnect
                ITeamRepository repository = null;
                // A repository connection is needed to disconnect. A failure is classified in
                // order: a cancelled login gives SCC_I_OPERATIONCANCELED, an authentication error
                // SCC_E_INVALIDUSER, and anything else SCC_E_CONNECTIONFAILURE.
                if (!MsscciUtil.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, resourceProperties.RepositoryURI, true, out repository, null))
                {
                    resultCode = (MsscciUtil.IsLoginCancelled(repository)) ? SCC_I_OPERATIONCANCELED :
                        (MsscciUtil.IsAuthenticationError(repository)) ? SCC_E_INVALIDUSER :
                        SCC_E_CONNECTIONFAILURE;
                    return resultCode;
                }

                // Disconnect
                try
                {
                    // The disconnect has its own try so that a failure maps to
                    // SCC_E_OPNOTPERFORMED rather than SCC_E_NONSPECIFICERROR; on success the
                    // auxiliary path and user are cleared and pbNew tells the host the project is
                    // now new to source control.
                    FilesystemClient.DefaultInstance.DisconnectProject(projectSandbox, localProjectPath, null);
                    TraceLogUtil.TraceVerbose("Disconnecting the share-root succeeded");
                    auxProjectPath = String.Empty;
                    user = String.Empty;
                    pbNew = true;
                }
                catch (Exception e)
                {
                    resultCode = SCC_E_OPNOTPERFORMED;
                    RTCTrace.Exception(e);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                // Unsets the sandbox only if this call set it above, whatever the result, so a
                // sandbox that was set before the call is left alone.
                if (successful)
                {
                    // Reset sandbox
                    TraceLogUtil.TraceInfo("Unsetting the sandbox");
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                }
                TraceLogUtil.OperationEnd("SccGetProjPath", resultCode, new Object[] { user, projectName, localProjectPath, auxProjectPath, pbNew });
            }

            return resultCode;
        }

        public virtual int SccOpenProject(IntPtr hWnd, 
                                  ref string userName, 
                                  string projectName, 
                                  string localProjectPath, 
                                  ref string auxProjectPath,
                                  string comment,
                                  IntPtr pTextOutProc, 
                                  int flags)
        {
            // Opens a project for this instance: checks inputs and state, makes sure the
            // process-wide sandbox is set (asking the user for one if the project names none), and
            // can offer to disconnect a shared project. The project becomes open in the finally
            // block only when the result is still SCC_OK there: the instance registers with the
            // tray application, gets a new m_sessionData, joins s_activeInstances and moves to
            // CONNECTED. Any other result leaves the instance INITIALIZED.
            int resultCode = SCC_OK;

            // Declared before the try because the finally block passes it to the tray registration
            // and to SessionDataCache.
            string userSandboxPath = null;
            try
            {
                // The host's text-out callback is stored before the input checks, so even a call
                // that fails validation replaces it.
                HostToolInfo.DefaultInstance.SetLpTextOutProc(pTextOutProc);
                TraceLogUtil.OperationStart("SccOpenProject", new Object[] { hWnd, userName, projectName, localProjectPath, auxProjectPath, comment, pTextOutProc, flags });

                // Validate inputs
                if ((userName == null) || 
                   (String.IsNullOrEmpty(projectName)) ||
                   (String.IsNullOrEmpty(localProjectPath)) || 
                   (auxProjectPath == null))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Flag bits of the call: 0x01 sets promptSandboxSelection and 0x02 sets
                // disableOpenPendingChanges, and the disconnect prompt below runs only when the
                // first is set and the second clear. For example flags 0x01 reaches the prompt,
                // while 0x00 and 0x03 return right after the sandbox step.
                bool promptSandboxSelection = ((flags & 0x01) != 0);

                bool disableOpenPendingChanges = ((flags & 0x02) != 0);


                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // An instance holds one project at a time; a second open without a close returns
                // SCC_E_PROJECTALREADYOPEN.
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_CONNECTED)
                {
                    return resultCode = SCC_E_PROJECTALREADYOPEN;
                }

                // Validations around project path and allowChangePath
                if (!MsscciUtil.ValidateProjectPath(localProjectPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // These out values are set before the sandbox is known, so they are returned even
                // if a later step fails.
                userName = String.Empty;
                auxProjectPath = JAZZ_SCM_SCCI_AUXILIARY_PROJECT_PATH;

                // The sandbox the project folder belongs to, as found by GetSandboxPath; it may be
                // null or empty when the folder is in no sandbox.
                userSandboxPath = MsscciUtil.GetSandboxPath(localProjectPath); //The sandbox the project requests to be connected to

                //Fetch the currently set sandbox.
                //If no sandbox is set (null or ""), and the project requests a non-null sandbox, this becomes the sandbox.
                string sandboxPath = FilesystemClient.DefaultInstance.CurrentSandbox;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format("Already set sandbox = '{0}'", String.IsNullOrEmpty(sandboxPath) ? "" : sandboxPath));

                // Validations around given sandbox and  already set sandbox
                if (!String.IsNullOrEmpty(sandboxPath))
                {
                    // Instances share one sandbox: if one is already set, this project must lie
                    // inside it or the open is refused.
                    if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { localProjectPath }, sandboxPath))
                    {
                        TraceLogUtil.TraceError(
                            String.Format("Attempting to set a sandbox to a different location " +
                            "from already set. This is not supported. Already set sandbox: {0}", sandboxPath));
                        return resultCode = SCC_E_OPNOTSUPPORTED;
                    }
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // No sandbox is set yet, so this open decides it: the project's own sandbox if it
                // has one, otherwise the one the user picks in SandboxSelectionDialog, which
                // starts at the parent directory of the project folder.
                if (String.IsNullOrEmpty(sandboxPath))
                {
                    // Valid scenarios:
                    //  None previously set

                    if (String.IsNullOrEmpty(userSandboxPath))
                    {
                        // no sandbox given by the user, ask for one (prompt dialog)
                        string defaultParentDir = ResilientPath.GetDirectoryName(localProjectPath);
                        SandboxSelectionDialog sandboxSelectionDialog = new SandboxSelectionDialog(defaultParentDir);
                        WPFUtil.ShowModalDialog(sandboxSelectionDialog);
                        bool? dialogResult = sandboxSelectionDialog.DialogResult;
                        // A null or false DialogResult counts as cancel.
                        if (!dialogResult.HasValue || !dialogResult.Value)
                        {
                            // user cancelled
                            return resultCode = SCC_I_OPERATIONCANCELED;
                        }

                        userSandboxPath = sandboxSelectionDialog.SelectedSandbox;
                    }

                    TraceLogUtil.TraceVerbose(String.Format("Attempting to set the sandbox path to '{0}'", userSandboxPath));

                    SetSandboxArguments setSandboxArgs = new SetSandboxArguments();
                    setSandboxArgs.SandboxPath = userSandboxPath;

                    SetSandboxOperation setSandboxOperation = new SetSandboxOperation(JazzScmScciResourcesUtil.SettingSandbox);
                    int resultStatus = setSandboxOperation.Execute(setSandboxArgs);
                    if (resultStatus != BaseOperation.OPERATION_OK)
                    {
                        TraceLogUtil.TraceError("Error setting sandbox");
                        // Same mapping as in SccGetProjPath: a cancelled operation gives
                        // SCC_I_OPERATIONCANCELED, anything else SCC_E_INVALIDFILEPATH.
                        resultCode = (resultStatus == BaseOperation.OPERATION_CANCELLED) ? SCC_I_OPERATIONCANCELED : SCC_E_INVALIDFILEPATH;
                        return resultCode;
                    }
                }

                if (!promptSandboxSelection || disableOpenPendingChanges)
                {
                    // We are done here unless the flags ask for the disconnect prompt
                    return resultCode;
                }

                // Disconnect is supported only for shared projects
                ResourcePropertyData resourceProperties = ResourcePropertyData.GetResourceProperties(localProjectPath, userSandboxPath, false, null);
                // Same disconnect sequence as SccGetProjPath, on the project's sandbox. Null
                // properties end the call with SCC_E_OPNOTPERFORMED, while an unshared project
                // returns SCC_OK and therefore still opens.
                if (resourceProperties == null)
                {
                    TraceLogUtil.TraceError("Error fetching Project Properties");
                    return resultCode = SCC_E_OPNOTPERFORMED;
                }
                if (!resourceProperties.IsShared)
                {
                    TraceLogUtil.TraceInfo(String.Format("Project {0} is not shared", localProjectPath));
                    return resultCode;
                }

                // Prompt the user for disconnect operation
                string shareRootFileName = SandboxUtil.GetShareRoot(userSandboxPath, localProjectPath);
                BasicMessageDialog dialog = new BasicMessageDialog(null, JazzScmScciResourcesUtil.DisconnectProjectConfirmation_DialogTitle,
                    String.Format(JazzScmScciResourcesUtil.DisconnectProjectConfirmation_DialogMessage, shareRootFileName), SystemIcons.Question,
                    BasicMessageDialog.Yes_No, MessageBoxResult.Yes);

                WPFUtil.ShowModalDialog(dialog);
                // Declining skips the disconnect and returns SCC_I_OPERATIONCANCELED, so the
                // finally block below does not open the project.
                if (dialog.Result != MessageBoxResult.Yes)
                {
                    return resultCode = SCC_I_OPERATIONCANCELED;
                }

                // Ensure repo connection so we can disconnect
                ITeamRepository repository = null;
                // Connection failures map as in SccGetProjPath: cancelled login, then
                // authentication error, then connection failure.
                if (!MsscciUtil.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, resourceProperties.RepositoryURI, true, out repository, null))
                {
                    resultCode = (MsscciUtil.IsLoginCancelled(repository)) ? SCC_I_OPERATIONCANCELED :
                        (MsscciUtil.IsAuthenticationError(repository)) ? SCC_E_INVALIDUSER :
                        SCC_E_CONNECTIONFAILURE;
                    return resultCode;
                }

                // Disconnect
                try
                {
                    // After a successful disconnect the result stays SCC_OK, so the project still
                    // opens; a failed disconnect gives SCC_E_OPNOTPERFORMED and the project is not
                    // opened.
                    FilesystemClient.DefaultInstance.DisconnectProject(userSandboxPath, localProjectPath, null);
                    TraceLogUtil.TraceVerbose("Disconnecting the share-root succeeded");
                    auxProjectPath = String.Empty;
                    userName = String.Empty;
                }
                catch (Exception e)
                {
                    resultCode = SCC_E_OPNOTPERFORMED;
                    RTCTrace.Exception(e);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                // Successful paths, including the early SCC_OK returns above, end here and finish
                // the open; any other result leaves the instance unregistered and INITIALIZED.
                if (resultCode == SCC_OK)
                {
                    // Register with trayapp
                    int retCode = TrayApplicationHelper.RegisterWithTrayApplication(HostToolInfo.DefaultInstance.ToolName, projectName, userSandboxPath, UniqueKey, m_processId);
                    if (retCode < 0)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error registering with tray application: " + retCode);
                    }

                    // Fresh per-project session data holding the project path; SccCloseProject
                    // drops it again.
                    m_sessionData = new SessionDataCache();
                    m_sessionData.ProjectPath = localProjectPath;
                    // The first instance to open a project resets the shared SessionDataCache and
                    // records the sandbox in it; later instances keep the sandbox recorded by the
                    // first.
                    if (s_activeInstances.Count == 0)
                    {
                        SessionDataCache.Reset();
                        SessionDataCache.SandboxPath = userSandboxPath;
                    }
                    // The indexer adds or replaces, so a key already present does not throw.
                    s_activeInstances[UniqueKey] = this;

                    // Applies the compare editor setting for later comparisons; SccDiff calls it
                    // again as well.
                    MsscciUtil.SetCompareEditor();

                    // Opens the sandbox's pending changes view when the AutoOpenPendingChanges
                    // preference is on.
                    if (MsScciPreferenceManager.DefaultInstance.SccPreferences.AutoOpenPendingChanges)
                    {
                        MsScciPcViewer.Instance.ShowPendingChangesView(userSandboxPath, true);
                    }

                    // CONNECTED is set last, after registration and session setup.
                    m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_CONNECTED;
                }

                TraceLogUtil.OperationEnd("SccOpenProject", resultCode, new Object[] { userName, auxProjectPath });
            }

            return resultCode;
        }

        public virtual int SccCloseProject()
        {
            // Closes this instance's project: closes the pending changes view, unregisters from
            // the tray application, drops the session, leaves s_activeInstances and returns to
            // INITIALIZED. The shared copy file area and SessionDataCache are released only when
            // no other instance has a project open.
            int resultCode = SCC_E_PROJNOTOPEN;
            try
            {
                TraceLogUtil.OperationStart("SccCloseProject", new Object[] { });
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    // Closing without an open project reports SCC_E_PROJNOTOPEN, which is why
                    // SccUninitialize calls this method only from CONNECTED.
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                resultCode = SCC_OK;

                // The pending changes view is closed whether or not other instances still have
                // projects open.
                MsScciPcViewer.Instance.ClosePendingChangesView();

                // Deregister with trayapp
                int retCode = TrayApplicationHelper.UnregisterWithTrayApplication(UniqueKey, s_activeInstances.Count <= 1);
                if (retCode < 0)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error unregistering with tray application: " + retCode);
                }

                // Clear any state in the session data context object
                m_sessionData = null;
                // Removing first makes the count test mean that no instance is left; only then are
                // the copy file area unset and SessionDataCache reset.
                s_activeInstances.Remove(UniqueKey);
                if (s_activeInstances.Count == 0)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "No active instances. Unsetting the sandbox");
                    SyncCache.Instance.UnsetCurrentCopyFileArea(null);
                    SessionDataCache.Reset();
                }

                // Back to INITIALIZED, so SccOpenProject may be called again or SccUninitialize
                // can finish.
                m_state = EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccCloseProject", resultCode, new Object[] { });
                // Runs on every exit, including the early returns for an unopened project; when no
                // instance is active, the shared HostToolInfo is reset.
                if (s_activeInstances.Count == 0)
                {
                    HostToolInfo.DefaultInstance.Reset();
                }
            }

            return resultCode;
        }

        public virtual int SccCheckout(IntPtr hWnd, int nFiles, String[] files, String comment, int flags, IntPtr options)
        {
            // Checks out the given files: validates the count and array, requires the right thread
            // apartment and an open project, makes sure the paths are valid and inside the
            // sandbox, turns them into full paths and runs CheckoutOperation with the session
            // data. The already-checked-out, locked and exclusive results map to their SCC codes;
            // any other result goes through ConvertBaseOpErrorToMsScciError.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccCheckout", new Object[] { hWnd, nFiles, files, comment, flags, options });

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    // nFiles and the array are checked separately; only the first nFiles entries
                    // are used below, and an nFiles larger than the array makes the path loop
                    // throw, which the catch turns into SCC_E_NONSPECIFICERROR.
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(files))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Sandbox membership is checked on the paths as the host gave them, before they
                // are made full.
                if (!MsscciUtil.ValidateCommonSandboxPath(files, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Construct the file paths
                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    // Each path goes through GetResilientPath and then GetFullPath, so the
                    // operation receives absolute paths.
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(files[i]));
                }

                CheckoutOperation executeCheckout = new CheckoutOperation(JazzScmScciResourcesUtil.Checking_Out, filePaths, m_sessionData);
                // Execute(null) returns either a checkout-specific code or a BaseOperation code,
                // and the checkout-specific ones are tested first.
                resultCode = executeCheckout.Execute(null);
                if (resultCode == CheckoutOperation.CHECKOUT_ERR_FILE_ALREADY_CHECKEDOUT)
                {
                    resultCode = SCC_E_ALREADYCHECKEDOUT;
                }
                else if (resultCode == CheckoutOperation.CHECKOUT_ERR_FILE_IS_LOCKED)
                {
                    resultCode = SCC_E_FILEISLOCKED;
                }
                else if (resultCode == CheckoutOperation.CHECKOUT_ERR_FILE_OUT_EXCLUSIVE)
                {
                    resultCode = SCC_E_FILEOUTEXCLUSIVE;
                }
                else
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                // Returning from the catch still runs the finally block, which traces
                // SCC_E_NONSPECIFICERROR because the assignment happens before the return.
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccCheckout", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccUncheckout(IntPtr hWnd, int nFiles, String[] files, int flags, IntPtr options)
        {
            // Undoes the checkout of the given files with the same input, state, path and sandbox
            // checks as SccCheckout; a not-checked-out result maps to SCC_E_NOTCHECKEDOUT and
            // other results go through ConvertBaseOpErrorToMsScciError.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccUncheckout", new Object[] { hWnd, nFiles, files, flags, options});

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(files))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }
                
                if (!MsscciUtil.ValidateCommonSandboxPath(files, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Construct the file paths
                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(files[i]));
                }

                UncheckoutOperation executeUncheckout = new UncheckoutOperation(JazzScmScciResourcesUtil.Uncheckout, filePaths, m_sessionData);
                resultCode = executeUncheckout.Execute(null);
                if (resultCode == UncheckoutOperation.UNCHECKOUT_ERR_FILE_NOT_CHECKEDOUT)
                {
                    resultCode = SCC_E_NOTCHECKEDOUT;
                }
                else
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccUncheckout", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccCheckin(IntPtr hWnd, int nFiles, String[] files, String comment, int flags, String options)
        {
            // Checks in the given files and, when the DeliverChangesOnCheckIn preference is on,
            // delivers them. Unlike SccCheckout, sandbox membership is checked on the full paths.
            // The options string is passed through unchanged; SccGetCommandOptions can fill it
            // with the chosen work item IDs.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccCheckin", new Object[] { hWnd, nFiles, files, comment, flags, options });

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(files))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Construct the file paths
                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(files[i]));
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(filePaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // The current thread's dispatcher and the deliver preference are passed in; the
                // final null takes the place of the committed change sets that SccAdd passes to
                // the same operation.
                CheckInDeliverOperation executeCheckin = new CheckInDeliverOperation(
                    System.Windows.Threading.Dispatcher.CurrentDispatcher, m_sessionData, filePaths, comment, JazzScmScciResourcesUtil.CheckingInFiles,
                    MsScciPreferenceManager.DefaultInstance.SccPreferences.DeliverChangesOnCheckIn, options, null);

                resultCode = executeCheckin.Execute(null);

                // A failed check-in, failed work item association and failed delivery all become
                // SCC_E_CHECKINCONFLICT; an unchanged file set gives SCC_I_FILENOTAFFECTED.
                if (resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_CHECKIN_FAILED ||
                    resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_ASSOCIATEWI_FAILED ||
                    resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_DELIVER_FAILED)
                {
                    resultCode = SCC_E_CHECKINCONFLICT;
                }
                else if (resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_UNCHANGED)
                {
                    resultCode = SCC_I_FILENOTAFFECTED;
                }
                else
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccCheckin", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccAdd(IntPtr hWnd, int nFiles, string[] files, string comment, int[] flags, IntPtr options)
        {
            // Puts files under source control. Each file is looked up: one whose source or target
            // repository URI is missing contributes its share root for sharing, one already shared
            // sets SCC_E_FILEALREADYEXISTS, and an unshared one is queued for check-in, while one
            // whose connection check fails for another reason is skipped. When share roots were
            // found, the share wizard and ShareOperation run first, and the queued files are then
            // checked in and delivered together with the change sets the share committed.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccAdd", new Object[] { hWnd, nFiles, files, comment, flags, options });

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(files))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }
                
                // Construct the file paths
                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(files[i]));
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(filePaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // At this point validations are done
                for (int i = 0; i < filePaths.Length; i++)
                {
                    // flags is indexed by each file's position, so it must have an entry for every
                    // path; a file with bit 0x04, named SCC_ADD_STORELATEST in the trace, fails
                    // the whole call before anything changes.
                    if ((flags[i] & 0x04) != 0)
                    {
                        TraceLogUtil.TraceWarning(String.Format("SCC_ADD_STORELATEST flag is specified for '{0}'. This is not supported", filePaths[i]));
                        return resultCode = SCC_E_OPNOTSUPPORTED;
                    }
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Filter the files based on whether or not the files are already shared
                List<string> shareRoots = new List<string>();
                List<string> checkinList = new List<string>();
                for (int i = 0; i < filePaths.Length; i++)
                {
                    string item = filePaths[i];
                    ResourcePropertyData resourceProperties = null;
                    ITeamRepository repository = null;
                    ITeamRepository targetRepository = null;
                    bool loginWarningShown = true;
                    if (!MsscciUtil.ValidateRepositoryConnections(System.Windows.Threading.Dispatcher.CurrentDispatcher,
                                item, SessionDataCache.SandboxPath, false, out resourceProperties, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                    {
                        // When the connection check fails but properties came back with an empty
                        // source or target repository URI, the file's share root is collected and
                        // the file goes on to the shared test; any other failure converts its code
                        // into resultCode and skips the file.
                        if (resourceProperties != null && (String.IsNullOrEmpty(resourceProperties.RepositoryURI) || String.IsNullOrEmpty(resourceProperties.TargetRepositoryURI)))
                        {
                            string shareRoot = MsscciUtil.GetShareRootPath(SessionDataCache.SandboxPath, item);
                            // Share roots are kept once each, in first-seen order.
                            if (!String.IsNullOrEmpty(shareRoot) && !shareRoots.Contains(shareRoot))
                            {
                                shareRoots.Add(shareRoot);
                            }
                        }
                        else
                        {
                            resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                            continue;
                        }
                    }

                    if (resourceProperties.IsShared)
                    {
                        TraceLogUtil.TraceWarning(String.Format("File '{0}' is already shared", item));
                        // This result survives only if neither the share nor the check-in step
                        // below runs, because both assign resultCode.
                        resultCode = SCC_E_FILEALREADYEXISTS;
                    }
                    else if (!checkinList.Contains(item))
                    {
                        // A file is queued once even if the host lists it twice.
                        checkinList.Add(item);
                    }
                }

                string[] changeSetsCommitted = null;
                if (shareRoots.Count > 0)
                {
                    // Initialize the default pattern list
                    IList<Pattern> patternList = new List<Pattern>();
                    // For the host detected by MsscciUtil.IsApplication(MsscciUtil.RHAPSODY),
                    // twelve recursive directory ignore patterns are added per share root, with
                    // the .jazzignore file placed in the session project path when one is set,
                    // else in the share root. With two share roots the list holds 24 patterns.
                    if (MsscciUtil.IsApplication(MsscciUtil.RHAPSODY))
                    {
                        foreach (string shareRoot in shareRoots)
                        {
                            string projectPath = shareRoot;
                            if (!String.IsNullOrEmpty(m_sessionData.ProjectPath))
                            {
                                projectPath = m_sessionData.ProjectPath;
                            }
                            projectPath = ResilientPath.Combine(projectPath, ".jazzignore");
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*_auto_rpy", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "_rpy", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "filesTable.dat", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*.rpw", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "load.log", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "store.log", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "ReverseEngineering.log", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*.ehl", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*.vba", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*.rqtfimage", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "silentMode.log", "directory-recursive", shareRoot, projectPath));
                            patternList.Add(new Pattern(SessionDataCache.SandboxPath, "*.save", "directory-recursive", shareRoot, projectPath));
                        }
                    }

                    // Wizard input: the shared sandbox, every found share root preselected, and
                    // the ignore list above as the default.
                    var wizardInput = new ShareWizardInput();
                    wizardInput.Sandbox = SessionDataCache.SandboxPath;
                    wizardInput.ShareRoots = shareRoots;
                    wizardInput.SelectedShareRoots = shareRoots;
                    wizardInput.ReviewIgnores = (shareRoots.Count == 0);
                    wizardInput.DefaultIgnoreList = patternList;
                    wizardInput.ShowConnect2PaButton = true;

                    WizardDialogBox shareWizard = new WizardDialogBox(null, wizardInput);

                    // Login errors raised while the modal wizard is open are routed to
                    // MsscciUtil.ScmLoginErrorCb on the wizard's dispatcher; the handler is
                    // removed as soon as the wizard closes.
                    EventHandler<com.ibm.team.repository.common.events.FailedRequestEventArgs> eventHandler = delegate(Object sender, com.ibm.team.repository.common.events.FailedRequestEventArgs e)
                    {
                        MsscciUtil.ScmLoginErrorCb(shareWizard.Dispatcher, null, e);
                    };

                    com.ibm.team.repository.common.events.TransportErrorEventMediator.DefaultInstance.ScmLoginError += eventHandler;
                    WPFUtil.ShowModalDialog(shareWizard);
                    com.ibm.team.repository.common.events.TransportErrorEventMediator.DefaultInstance.ScmLoginError -= eventHandler;

                    bool? dialogResult = shareWizard.DialogResult;
                    // A null or false result cancels the whole add, including the queued
                    // check-ins.
                    if (!dialogResult.HasValue || !dialogResult.Value)
                    {
                        // User cancelled
                        resultCode = SCC_I_OPERATIONCANCELED;
                        return resultCode;
                    }

                    var wizardOutput = shareWizard.WizardOutput;
                    // New components created by the share are given public visibility.
                    wizardOutput.NewComponentVisibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null);
                    var shareArguments = new ShareArguments();
                    shareArguments.Output = wizardOutput;
                    shareArguments.Sandbox = SessionDataCache.SandboxPath;
                    shareArguments.ShareSolution = false;
                    shareArguments.ShareRoots = wizardOutput.ShareRoots;

                    // ShareOperation shares the roots chosen in the wizard output, which may
                    // differ from the preselected list.
                    ShareOperation executeShare = new ShareOperation(Dispatcher.CurrentDispatcher, JazzScmScciResourcesUtil.SharingFiles, m_sessionData, shareArguments, comment);
                    resultCode = executeShare.Execute(null);
                    // On success the committed change sets are kept for the check-in below. A
                    // failed work item association is reported as SCC_E_OPNOTPERFORMED but does
                    // not stop the check-in, which overwrites resultCode if files are queued; any
                    // other failure returns at once.
                    if (resultCode == BaseOperation.OPERATION_OK)
                    {
                        changeSetsCommitted = executeShare.ChangeSetsCommitted;
                    }
                    else if (resultCode == ShareOperation.SHARE_ERR_ASSOCIATEWI_FAILED)
                    {
                        resultCode = SCC_E_OPNOTPERFORMED;
                    }
                    else
                    {
                        resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                        return resultCode;
                    }
                }

                if (checkinList.Count > 0)
                {
                    // Only the files in checkinList go into the check-in, along with the
                    // change sets the share step just committed.
                    CheckInDeliverOperation executeCheckin = new CheckInDeliverOperation(
                        Dispatcher.CurrentDispatcher, m_sessionData, checkinList.ToArray(), comment, JazzScmScciResourcesUtil.SharingFiles, true, String.Empty, changeSetsCommitted);

                    // Delivery is requested unconditionally here through the true argument, unlike
                    // SccCheckin which follows the preference; the results map the same way as in
                    // SccCheckin.
                    resultCode = executeCheckin.Execute(null);
                    if (resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_CHECKIN_FAILED ||
                        resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_ASSOCIATEWI_FAILED ||
                        resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_DELIVER_FAILED)
                    {
                        resultCode = SCC_E_CHECKINCONFLICT;
                    }
                    else if (resultCode == CheckInDeliverOperation.CHECKINDELIVER_ERR_UNCHANGED)
                    {
                        resultCode = SCC_I_FILENOTAFFECTED;
                    }
                    else
                    {
                        resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccAdd", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccAddFilesFromSCC(IntPtr hWnd, String user, ref String auxProjPath, int cFiles,
                                      String[] fileNames, String destination, String comment, ref bool bResults)
        {
            // Whenever it returns, the result is SCC_E_OPNOTSUPPORTED; the only effect is storing
            // hWnd.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            try
            {
                TraceLogUtil.OperationStart("SccAddFilesFromSCC", new Object[] { hWnd, user, auxProjPath, cFiles, fileNames, destination, comment, bResults });

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccAddFilesFromSCC", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccAddFromScc(IntPtr hWnd, ref int[] nFiles, ref String[] fileNames)
        {
            // Whenever it returns, the result is SCC_E_OPNOTSUPPORTED; the only effect is storing
            // hWnd.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            try
            {
                TraceLogUtil.OperationStart("SccAddFromScc", new Object[] { hWnd, nFiles, fileNames });

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccAddFromScc", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccRemove(IntPtr hWnd, int nFiles, string[] files, string comment, int flags, IntPtr options)
        {
            // Removes the given files from source control through RemoveOperation with the
            // caller's comment; paths are made full with GetFullPath alone, without
            // GetResilientPath. A failed check-in, delivery or work item association becomes
            // SCC_E_OPNOTPERFORMED, and other results go through ConvertBaseOpErrorToMsScciError.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccRemove", new Object[] { hWnd, nFiles, files, comment, flags, options});

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(files))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Construct the file paths
                string[] filePaths = new string[files.Length];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(files[i]);
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(filePaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                RemoveOperation executeRemove = new RemoveOperation(JazzScmScciResourcesUtil.Removing_Files, filePaths, comment, m_sessionData);
                resultCode = executeRemove.Execute(null);
                if (resultCode == RemoveOperation.REMOVE_ERR_CHECKIN_FAILED ||
                    resultCode == RemoveOperation.REMOVE_ERR_DELIVER_FAILED ||
                    resultCode == RemoveOperation.REMOVE_ERR_ASSOCIATE_WI_FAILED)
                    return resultCode = SCC_E_OPNOTPERFORMED;

                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccRemove", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccGet(IntPtr hWnd, int nFiles, string[] files, int flags, IntPtr options)
        {
            // Brings local files up to date. Missing files are created empty, the requested paths
            // are expanded per the flags, and every child's repository connection is checked.
            // Then, per child: items with unresolved changes are skipped; items with incoming
            // changes are collected for accepting if the user agrees once; the rest are
            // overwritten from the repository when allowed by preference, flag, prompt or having
            // just been created. Collected changes are accepted in one call, and if conflicts
            // remain the user is told and the pending changes view opens.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccGet", new Object[] { hWnd, nFiles, files, flags, options});

                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(files, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;


                // Construct the file paths
                string[] filePaths = new string[files.Length];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(files[i]);
                }

                // Build the list of parent folders and children to operate on based on
                // the input file/folders and recursion/refresh flags
                MsscciUtil.FolderEnumeration folderEnumeration = MsscciUtil.FolderEnumeration.DoNotDescend;
                // Bit 0x01 descends one level, and together with bit 0x02 descends recursively;
                // 0x02 alone does not descend because it is tested only inside the 0x01 branch.
                // Examples: 0x01 gives DescendOneLevel, 0x03 DescendRecursively, 0x02
                // DoNotDescend.
                if ((flags & 0x01) != 0)
                {
                    folderEnumeration = MsscciUtil.FolderEnumeration.DescendOneLevel;
                    if ((flags & 0x02) != 0)
                    {
                        folderEnumeration = MsscciUtil.FolderEnumeration.DescendRecursively;
                    }
                }

                List<string> visitedChildren = new List<string>();
                visitedChildren.Clear();

                // Add missing empty files
                IList<string> addedFiles = new List<string>();
                addedFiles.Clear();
                for (int i = 0; i < filePaths.Length; i++)
                {
                    // A path missing on disk gets an empty file created in its place; it is
                    // recorded in addedFiles only if it exists afterwards, and such files are
                    // later overwritten without asking. If File.Create throws, the catch ends the
                    // whole Get with SCC_E_NONSPECIFICERROR.
                    if (!ResilientPath.Exists(filePaths[i]))
                    {
                        // File does not exist, create an empty file on disk to bypass
                        //  non-existence check that exists deeper in RTC client layer
                        using (FileStream f = File.Create(filePaths[i]))
                        {
                        }
                        if (ResilientPath.Exists(filePaths[i]))
                        {
                            addedFiles.Add(filePaths[i]);
                        }
                    }

                    string parentPath = filePaths[i];
                    MsscciUtil.FolderEnumeration localFolderEnumeration = folderEnumeration;
                    // Children reported by EnumerateChildren are kept once each in first-seen
                    // order; that order also indexes visitedProperties and the lists built next.
                    MsscciUtil.EnumerateChildren(parentPath, localFolderEnumeration, delegate(string fullPath)
                    {
                        if (!visitedChildren.Contains(fullPath))
                        {
                            visitedChildren.Add(fullPath);
                        }
                    });
                }

                // No path to work on gives SCC_E_INVALIDFILEPATH before any repository access.
                if (visitedChildren.Count <= 0) {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Get all repository connection info and all the incoming changesets info for each file
                List<ResourcePropertyData> visitedProperties = new List<ResourcePropertyData>();
                List<string> sourceWorkspaceItemIds = new List<string>();
                List<string> sourceWorkspaceRemotePaths = new List<string>();
                List<string> targetWorkspaceLocalRemotePaths = new List<string>();
                List<string> sourceComponentItemIds = new List<string>();

                ITeamRepository repository = null;
                ITeamRepository targetRepository = null;

                // Builds lists aligned by index with visitedChildren: properties, item IDs (null
                // stored as empty), remote paths and local paths, plus the distinct component IDs.
                // The first connection failure converts its code and stops the loop.
                foreach (string fullPath in visitedChildren)
                {
                    ResourcePropertyData resourceProperties = null;
                    bool loginWarningShown = true;
                    if (!MsscciUtil.ValidateRepositoryConnections(Dispatcher.CurrentDispatcher,
                            fullPath, SessionDataCache.SandboxPath, true, out resourceProperties, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                    {
                        resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                        break;
                    }

                    visitedProperties.Add(resourceProperties);
                    sourceWorkspaceItemIds.Add(resourceProperties.ItemId == null ? String.Empty : resourceProperties.ItemId);
                    sourceWorkspaceRemotePaths.Add(resourceProperties.FullPath);
                    targetWorkspaceLocalRemotePaths.Add(resourceProperties.LocalFullPath == null ? String.Empty : resourceProperties.LocalFullPath);
                    if (!String.IsNullOrEmpty(resourceProperties.ComponentId) && !sourceComponentItemIds.Contains(resourceProperties.ComponentId))
                    {
                        sourceComponentItemIds.Add(resourceProperties.ComponentId);
                    }
                }

                // Error out if we had any issues
                if (resultCode != SCC_OK)
                {
                    return resultCode;
                }

                IncomingFileSyncInformation[] incomingChangesetIdsToData = null;
                // Three cache queries feed the loop below: incoming change set data per file,
                // incoming baselines per component, and the item IDs with unresolved changes.
                SyncCache.Instance.GetChangesetDataForIncomingFiles(sourceWorkspaceRemotePaths.ToArray(),
                                                    sourceWorkspaceItemIds.ToArray(), out incomingChangesetIdsToData, null);

                BaselineSyncInformation[] incomingBaselineData = null;
                SyncCache.Instance.GetIncomingBaselinesInformation(sourceComponentItemIds, out incomingBaselineData, null);

                List<string> changesetIdsInConflict = null;
                List<string> itemsNotInSync = null;
                SyncCache.Instance.GetUnresolvedChangesDataById(sourceWorkspaceItemIds, out changesetIdsInConflict, out itemsNotInSync, null);

                List<IncomingFileSyncInformation> filesUpdated = new List<IncomingFileSyncInformation>();
                // resultStatus decides whether the conflicts message and pending changes view
                // appear at the end; it starts true when any item is out of sync.
                bool resultStatus = itemsNotInSync.Count > 0;
                // Overwriting is on for the whole call when the GetOverwriteLocal preference is
                // set or flags has bit 0x04.
                bool overwriteLocal = MsScciPreferenceManager.DefaultInstance.SccPreferences.GetOverwriteLocal || ((flags & 0x04) != 0);
                bool forceOverwrite = overwriteLocal;
                // Set by a Yes with 'Do not ask again' ticked; covers the rest of this Get only.
                bool overwriteRest = false;
                // Null until the incoming-changes question is asked, then true after Yes and false
                // after No, so the question is asked at most once per call.
                bool? userCancelledIncomingCS = null;
                for (int i = 0; i < visitedChildren.Count; i++)
                {
                    ResourcePropertyData resourceProperties = visitedProperties[i];
                    string item = visitedChildren[i];

                    // Items with unresolved changes are skipped entirely and force the conflicts
                    // message.
                    if (itemsNotInSync.Contains(resourceProperties.ItemId))
                    {
                        TraceLogUtil.TraceWarning(String.Format("SccGet(): The resource '{0}' has conflicts; skipping it", item));
                        resultStatus = true;
                        continue;
                    }

                    List<int> filteredFilesNotInSync = null;
                    // filteredFilesNotInSync receives indexes into incomingChangesetIdsToData for
                    // this item's incoming changes.
                    if (MsscciUtil.IsItemPartOfIncomingChanges(incomingChangesetIdsToData, resourceProperties.ItemId, out filteredFilesNotInSync))
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format("SccGet(): The resource '{0}' has incoming changes", item));

                        // Ask the user once whether to accept the incoming changes
                        if (!userCancelledIncomingCS.HasValue)
                        {
                            BasicMessageDialog confirmIncomingCS = new BasicMessageDialog(null, JazzScmScciResourcesUtil.Get,
                                JazzScmScciResourcesUtil.Get_IncomingChangesQuestion, SystemIcons.Question,
                                BasicMessageDialog.Yes_No, MessageBoxResult.Yes);

                            WPFUtil.ShowModalDialog(confirmIncomingCS);
                            userCancelledIncomingCS = (confirmIncomingCS.Result == MessageBoxResult.Yes);
                        }

                        // After a Yes the item's incoming entries are collected once each for the
                        // accept step and the overwrite decision is skipped; after a No the item
                        // falls through to the overwrite decision.
                        if (userCancelledIncomingCS.HasValue && userCancelledIncomingCS.Value)
                        {
                            foreach (int idx in filteredFilesNotInSync)
                            {
                                if (!filesUpdated.Contains(incomingChangesetIdsToData[idx]))
                                {
                                    filesUpdated.Add(incomingChangesetIdsToData[idx]);
                                }
                            }
                            continue;
                        }
                    }

                    // Each item starts again from the overwrite-local setting, so a Yes (or a
                    // created file) applies only to that item, unless 'Do not ask again' was ticked.
                    forceOverwrite = overwriteLocal || overwriteRest || addedFiles.Contains(item);

                    if (!forceOverwrite)
                    {
                        // The check box is built for the GET overwrite-local preference;
                        // overwriteRest is set only by a Yes with the box ticked, so a No does not
                        // stop later prompts.
                        DoNotAskAgainCheckbox doNotAskAgainCheckbox = new DoNotAskAgainCheckbox(MsScciSccPreferences.PREFERENCE_TYPE_GET,
                            JazzScmScciResourcesUtil.Do_Not_Ask_Again, MsScciSccPreferences.SCC_PREFERENCES_FILE_NAME,
                            MsScciSccPreferences.PREFERENCE_GET_OVERWRITELOCAL, String.Format(JazzScmScciResourcesUtil.Do_Not_Ask_Again_Tooltip,
                            JazzScmScciResourcesUtil.GetPreferences_OverwriteLocalsPref));

                        BasicMessageDialog overwriteLocal_BasicMessageDialog = new BasicMessageDialog(null,
                            JazzScmScciResourcesUtil.GetOverwriteLocal_DialogTitle, JazzScmScciResourcesUtil.GetOverwriteLocal_DialogMessage, SystemIcons.Question,
                            BasicMessageDialog.Yes_No, MessageBoxResult.Yes);

                        overwriteLocal_BasicMessageDialog.SetDialogContent(doNotAskAgainCheckbox.CreateDialogContent());
                        WPFUtil.ShowModalDialog(overwriteLocal_BasicMessageDialog);

                        forceOverwrite = (overwriteLocal_BasicMessageDialog.Result == MessageBoxResult.Yes);
                        overwriteRest = forceOverwrite && doNotAskAgainCheckbox.DoNotShowAgain();
                    }

                    // With overwriting allowed, GetRemoteItem fetches the repository content over
                    // the local item and a failure records SCC_E_FILENOTCONTROLLED; a declined
                    // prompt records SCC_I_OPERATIONCANCELED. Either way the loop continues, so
                    // the last status written wins: item one not controlled and item two declined
                    // returns SCC_I_OPERATIONCANCELED.
                    if (forceOverwrite)
                    {
                        if (!MsscciUtil.GetRemoteItem(repository, item, SessionDataCache.SandboxPath, resourceProperties.WorkspaceId,
                                resourceProperties.TargetWorkspaceId, resourceProperties.TargetRepositoryURI, resourceProperties.ComponentId, resourceProperties.RemotePath, null))
                        {
                            TraceLogUtil.TraceError(String.Format("SccGet(): '{0}' does not exist in the source control system", item));
                            resultCode = SCC_E_FILENOTCONTROLLED;
                        }
                    }
                    else
                    {
                        // We faced cancel 
                        resultCode = SCC_I_OPERATIONCANCELED;
                    }
                }

                // Accepts all collected incoming changes into the sandbox in one call, with the
                // incoming baselines and three dilemma instructions; when overwrite-local is on,
                // the pending-changes instruction is set to "no" first.
                if (filesUpdated.Count > 0)
                {
                    WorkspaceUpdateResultDTO result = null;
                    try
                    {
                        var pendingChangesInstruction = new PendingChangesDilemma();
                        var outOfSyncInstruction = new OutOfSyncDilemma();
                        var updateInstruction = new UpdateSandboxDilemma();

                        if (overwriteLocal) {
                            pendingChangesInstruction.Instruction.pendingChangesInstruction = "no";
                        }

                        result = FilesystemClient.DefaultInstance.AcceptFiles(SessionDataCache.SandboxPath,
                            filesUpdated.ToArray(), incomingBaselineData, new ParmsWorkspaceUpdateDilemmaHandler(), pendingChangesInstruction.Instruction,
                            outOfSyncInstruction.Instruction, updateInstruction.Instruction, null);

                        // A failed post-accept check sets SCC_E_OPNOTPERFORMED and the conflicts
                        // message; an exception during accept only sets the message and leaves
                        // resultCode as it was.
                        if (!MsscciUtil.ValidatePostAccept(SessionDataCache.SandboxPath,
                            visitedChildren.ToArray(), result, pendingChangesInstruction.Instruction, outOfSyncInstruction.Instruction, updateInstruction.Instruction))
                        {
                            TraceLogUtil.TraceError("SccGet(): Accepting the incoming changes failed");
                            resultCode = SCC_E_OPNOTPERFORMED;
                            resultStatus = true;
                        }
                    }
                    catch (Exception e)
                    {
                        resultStatus = true;
                        TraceLogUtil.TraceError(String.Format("SccGet: Error while accepting change sets: {0}", e.Message));
                        RTCTrace.Exception(e);
                    }
                }

                // Tells the user that conflicts may remain and opens the sandbox's pending changes
                // view; resultCode is not changed by this.
                if (resultStatus)
                {
                    // We are done
                    string title = JazzScmScciResourcesUtil.Get;
                    string message = JazzScmScciResourcesUtil.PotentialConflictsDetected + 
                                     JazzScmScciResourcesUtil.AcceptChangesFromPendingChangesView;
                    BasicMessageDialog dialog = new BasicMessageDialog(null, title, message, SystemIcons.Question,
                        BasicMessageDialog.OK, MessageBoxResult.OK);
                    WPFUtil.ShowModalDialog(dialog);

                    MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccGet", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccDiff(IntPtr hWnd, string fileName, int flags, IntPtr options)
        {
            // Compares one local file with its repository version through DiffOperation. It stores
            // hWnd and applies the compare editor before the state checks, requires an existing
            // file (not a directory) inside the sandbox, and rejects flag bits 0x02 and 0x04
            // unless HostToolInfo.IsMatlab is true. The result is SCC_I_FILEDIFFERS when
            // IsDifferent is set, else SCC_OK.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccDiff", new Object[] { hWnd, fileName, flags, options });
                // Validate inputs
                if (String.IsNullOrEmpty(fileName))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
                MsscciUtil.SetCompareEditor();

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                string fullPath = ResilientPath.GetFullPath(fileName);

                // Validations
                if (!ResilientPath.ValidateFilePath(fullPath) || !ResilientPath.Exists(fullPath))
                {
                    // A path that fails ValidateFilePath or does not exist is reported as
                    // SCC_E_FILENOTEXIST before the sandbox check.
                    return resultCode = SCC_E_FILENOTEXIST;
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { fullPath }, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Directories are refused here; SccDirDiff is not supported either.
                if (MsscciUtil.IsDirectory(fullPath))
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (!HostToolInfo.DefaultInstance.IsMatlab)
                { 
                    if ((flags & 0x04) != 0 ||
                        (flags & 0x02) != 0)
                    {
                        return resultCode = SCC_E_OPNOTSUPPORTED;
                    }
                }

                // The third argument is true when any of bits 0x10, 0x20 or 0x40 is set: flags
                // 0x20 gives true, 0x08 false. The host's fileName is passed rather than fullPath.
                DiffOperation executeDiff = new DiffOperation(JazzScmScciResourcesUtil.ComputingDifference, 
                    fileName, ((flags & 0x70) != 0));

                resultCode = executeDiff.Execute(null);

                if (resultCode != BaseOperation.OPERATION_OK)
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                    return resultCode;
                }

                resultCode = (executeDiff.IsDifferent) ? SCC_I_FILEDIFFERS : SCC_OK;

            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccDiff", resultCode, new Object[] { });
            }

            return resultCode;
        }
        
        public virtual int SccDirDiff(IntPtr hWnd, string dirName, int flags, IntPtr options)
        {
            // Not supported; there is no try block, so the two traces are the only work done.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            TraceLogUtil.OperationStart("SccDirDiff", new Object[] { hWnd, dirName, flags, options});
            TraceLogUtil.OperationEnd("SccDirDiff", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccHistory(IntPtr hWnd, int nFiles, string[] files, int flags, IntPtr options)
        {
            // Shows the change set history of one shared file in the history window. The file must
            // lie in the sandbox, its repository connection must validate, and it must be shared,
            // else SCC_E_FILENOTCONTROLLED. The call returns SCC_OK once the history window has
            // been asked to show it.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccHistory", new Object[] { hWnd, nFiles, files, flags, options });
                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length == 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // The limit is tested on the array length, not nFiles: a two-entry array is
                // refused even with nFiles 1.
                if (files.Length > 1)
                {
                    TraceLogUtil.TraceError("SccHistory(): More than one file supplied; It is not supported");
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Construct the file paths
                string resourcePath = ResilientPath.GetFullPath(files[0]);
                if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { resourcePath }, SessionDataCache.SandboxPath))
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Sandbox validation failed; sandbox = {0}, path = {1}", SessionDataCache.SandboxPath, resourcePath));
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Get all repository connection info
                ResourcePropertyData resourceProperties = null;
                ITeamRepository repository = null;
                ITeamRepository targetRepository = null;
                bool loginWarningShown = true;
                if (!MsscciUtil.ValidateRepositoryConnections(Dispatcher.CurrentDispatcher,
                            resourcePath, SessionDataCache.SandboxPath, true, out resourceProperties, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                    return resultCode;
                }

                if (!resourceProperties.IsShared)
                {
                    return resultCode = SCC_E_FILENOTCONTROLLED;
                }

                // ChangeSetsFromExternalFile builds the history input for the file in the sandbox,
                // and HistoryWindowManager shows it under the file's path.
                var component = new ChangeSetsFromExternalFile(SessionDataCache.SandboxPath, resourcePath);

                // Show the History
                HistoryWindowManager.Instance.ShowHistory(resourcePath, (IHistoryInput)component);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccHistory", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccQueryInfo(int nFiles, string[] files, ref int[] lpStatus)
        {
            // Fills lpStatus with the status of each of the first nFiles files through
            // QueryInfoOperation, which writes into the caller's array. The project must be open
            // and the paths in the sandbox, and the operation's result goes through
            // ConvertBaseOpErrorToMsScciError. SccGetEvents calls this for a single file.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccQueryInfo", new Object[] { nFiles, files });
                
                // Validate inputs
                if ((nFiles <= 0) || (files == null) || (files.Length <= 0) || (lpStatus == null) || (lpStatus.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(files, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Construct the file paths
                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(files[i]));
                }

                resultCode = SCC_OK;
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead
                QueryInfoOperation executeQueryInfo = new QueryInfoOperation(JazzScmScciResourcesUtil.QueryInfo, filePaths, lpStatus);
                int resultStatus = executeQueryInfo.Execute(null);
                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultStatus);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccQueryInfo", resultCode, new Object[] { lpStatus });
            }

            return resultCode;
        }

        public virtual int SccDirQueryInfo(int nDirs, string[] dirs, ref int[] lpStatus)
        {
            // Reports for each directory whether it is under source control: -1 when no resource
            // properties exist, 0 when they exist but the directory is not shared, 1 when shared.
            // Every entry must be a directory; one that is not ends the call with
            // SCC_E_OPNOTSUPPORTED before any status is written.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccDirQueryInfo", new Object[] { nDirs, dirs });
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                // Validate inputs
                if ((nDirs <= 0) || (dirs == null) || (dirs.Length <= 0) || (lpStatus == null) || (lpStatus.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                // Construct the file paths
                string[] dirPaths = new string[nDirs];
                for (int i = 0; i < nDirs; i++)
                {
                    dirPaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(dirs[i]));
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(dirPaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                for (int i = 0; i < nDirs; i++)
                {
                    if (!MsscciUtil.IsDirectory(dirPaths[i]))
                    {
                        TraceLogUtil.TraceError(String.Format("The item '{0}' is not a directory", dirPaths[i]));
                        return resultCode = SCC_E_OPNOTSUPPORTED;
                    }
                }

                // Populate lpStatus accordingly
                for (int i = 0; i < nDirs; i++)
                {
                    // Repo info lookup is not needed because shared status is local to the sandbox
                    ResourcePropertyData resourceProperties = ResourcePropertyData.GetResourceProperties(dirPaths[i], SessionDataCache.SandboxPath, false, null);
                    lpStatus[i] = -1;

                    // If the resource properties are null, then the "directory" dirPaths[i]
                    // must not have been a Jazz repository directory.
                    if (resourceProperties != null)
                    {
                        lpStatus[i] = 0;
                        if (resourceProperties.IsShared)
                        {
                            lpStatus[i] = 1;
                        }
                    }
                }

                // We are done
                resultCode = SCC_OK;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccDirQueryInfo", resultCode, new Object[] { lpStatus });
            }

            return resultCode;
        }

        public virtual int SccGetEvents(string fileName, ref int pStatus, ref int pnEventsRemaining)
        {
            // Reports one file's status through SccQueryInfo with zero remaining events; pStatus
            // and pnEventsRemaining are written only when the query returns SCC_OK, otherwise they
            // keep the caller's values.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccGetEvents", new Object[] { fileName });
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                // Validations
                if (String.IsNullOrEmpty(fileName))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }
                
                string[] dirs = { fileName };
                int[] lpStatus = new int[1];
                // The nested call runs its own state, sandbox and thread checks and traces, and
                // its result code is passed back unchanged.
                resultCode = this.SccQueryInfo(1, dirs, ref lpStatus);
                if (resultCode == SCC_OK)
                {
                    pStatus = lpStatus[0];
                    pnEventsRemaining = 0;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccGetEvents", resultCode, new Object[] { pStatus, pnEventsRemaining });
            }

            return resultCode;
        }

        public virtual int SccRunScc(IntPtr hWnd, int nFiles, string[] files)
        {
            // Opens the control panel window. Only an uninitialized instance is refused, so this
            // works without an open project; the file list is only traced.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccRunScc", new Object[] { hWnd, nFiles, files });

                if (files != null)
                {
                    TraceLogUtil.TraceVerbose("SccRunScc(" + nFiles + ", " + files.ToString() + ");");
                }
                else
                {
                    TraceLogUtil.TraceVerbose("SccRunScc();");
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // The call returns only after the modal control panel closes.
                ControlPanelMainWindow controlPanel = new ControlPanelMainWindow(null);
                WPFUtil.ShowModalDialog(controlPanel);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccRunScc", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccGetCommandOptions(IntPtr hWnd, int command, ref String pOptions)
        {
            // Lets the user set options for a command before the host runs it. For get and
            // checkout it shows the matching preference dialog and leaves pOptions unchanged; for
            // check-in it validates the project's repository connection, shows the check-in
            // preferences and writes the chosen work item into pOptions. A null pOptions for those
            // three commands gives SCC_E_TYPENOTSUPPORTED, while the other listed commands and any
            // unlisted value return SCC_OK without doing anything.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccGetCommandOptions", new Object[] { hWnd, command, pOptions });

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                switch ((MsScciTypes.SCCCOMMAND)command)
                {
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_GET:
                        if (pOptions == null)
                        {
                            resultCode = SCC_E_TYPENOTSUPPORTED;
                        }
                        else
                        {
                            AdvancedGetPreferencesDialog advancedGetPrefDialog = AdvancedGetPreferencesDialog.GetDialogInstance(null);
                            WPFUtil.ShowModalDialog(advancedGetPrefDialog);
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_CHECKOUT:
                        if (pOptions == null)
                        {
                            resultCode = SCC_E_TYPENOTSUPPORTED;
                        }
                        else
                        {
                            AdvancedCheckoutPreferencesDialog advCheckoutPref = new AdvancedCheckoutPreferencesDialog(null);
                            WPFUtil.ShowModalDialog(advCheckoutPref);
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_CHECKIN:
                        if (pOptions == null)
                        {
                            resultCode = SCC_E_TYPENOTSUPPORTED;
                        }
                        else
                        {
                            ResourcePropertyData resourcePropertyData = null;
                            ITeamRepository repository = null;
                            ITeamRepository targetRepository = null;
                            bool loginWarningShown = true;
                            // The dialog is shown only when the connection check succeeds and its
                            // out code is SCC_OK; a failed check returns its converted code.
                            if (!MsscciUtil.ValidateRepositoryConnections(Dispatcher.CurrentDispatcher,
                                        m_sessionData.ProjectPath, SessionDataCache.SandboxPath, true, out resourcePropertyData, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                            {
                                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                            }
                            else if (resultCode == SCC_OK)
                            {
                                AdvancedCheckinPreferencesDialog advancedCheckinPrefDialog = new AdvancedCheckinPreferencesDialog(null, repository);
                                WPFUtil.ShowModalDialog(advancedCheckinPrefDialog);
                                bool? dialogResult = advancedCheckinPrefDialog.DialogResult;
                                if (dialogResult.HasValue && dialogResult.Value)
                                {
                                    // Construct the options string
                                    string workitemId = advancedCheckinPrefDialog.WorkItemId;
                                    string workitemItemId = advancedCheckinPrefDialog.WorkItemItemId;
                                    // Both IDs are needed; the options then hold two lines, so IDs
                                    // 42 and X1 give "WI_ID=42" and "WI_ItemID=X1", each followed
                                    // by Environment.NewLine. SccCheckin later hands this string
                                    // to CheckInDeliverOperation.
                                    if (!String.IsNullOrEmpty(workitemId) && !String.IsNullOrEmpty(workitemItemId))
                                    {
                                        // We have complete info
                                        pOptions = "WI_ID=" + workitemId + Environment.NewLine +
                                                    "WI_ItemID=" + workitemItemId + Environment.NewLine;

                                        // Remembering stores the item ID in m_sessionData, which
                                        // later operations of this project receive.
                                        if (advancedCheckinPrefDialog.RememberSelectedWorkItem)
                                        {
                                            m_sessionData.WorkitemItemId = workitemItemId;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_UNCHECKOUT:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_ADD:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_REMOVE:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_DIFF:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_HISTORY:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_RENAME:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_PROPERTIES:
                        break;
                    case MsScciTypes.SCCCOMMAND.SCC_COMMAND_OPTIONS:
                        break;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccGetCommandOptions", resultCode, new Object[] { pOptions });
            }

            return resultCode;
        }

        public virtual int SccBeginBatch()
        {
            // Batching is not supported; begin and end only trace and clear the stored window
            // handle.
            int resultCode = SCC_E_OPNOTSUPPORTED;

            TraceLogUtil.OperationStart("SccBeginBatch", new Object[] { });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead
            TraceLogUtil.OperationEnd("SccBeginBatch", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccEndBatch()
        {
            int resultCode = SCC_E_OPNOTSUPPORTED;

            TraceLogUtil.OperationStart("SccEndBatch", new Object[] { });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead
            TraceLogUtil.OperationEnd("SccEndBatch", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccRename(IntPtr hWnd, string fileName, string newName)
        {
            // Renames a file under source control through RenameOperation. Both the old and new
            // full paths must be non-empty and lie in the sandbox; a failed check-in or work item
            // association becomes SCC_E_OPNOTPERFORMED.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccRename", new Object[] { fileName, newName });
                // Validate inputs
                if (String.IsNullOrEmpty(fileName) || String.IsNullOrEmpty(newName))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                string fullPath = ResilientPath.GetFullPath(fileName);
                string newFullPath = ResilientPath.GetFullPath(newName);

                // Validations
                if (String.IsNullOrEmpty(fullPath) || String.IsNullOrEmpty(newFullPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { fullPath, newFullPath }, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                RenameOperation executeRename = new RenameOperation(Dispatcher.CurrentDispatcher, fullPath, newFullPath, JazzScmScciResourcesUtil.Renaming_Files, m_sessionData);
                resultCode = executeRename.Execute(null);
                if (resultCode == RenameOperation.RENAME_ERR_CHECKIN_FAILED ||
                                 resultCode == RenameOperation.RENAME_ERR_ASSOCIATE_WI_FAILED)
                    return resultCode = SCC_E_OPNOTPERFORMED;

                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccRename", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccProperties(IntPtr hWnd, string fileName)
        {
            // Shows the properties dialog for a file in the sandbox once its resource properties
            // say it is shared; an unshared file gives SCC_E_FILENOTCONTROLLED.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccProperties", new Object[] { hWnd, fileName});
                // Validate inputs
                if (String.IsNullOrEmpty(fileName))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                string fullPath = ResilientPath.GetFullPath(fileName);
                if (!MsscciUtil.ValidateCommonSandboxPath(new string[] { fullPath }, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Fetch resource properties
                ResourcePropertyData resourceProperties = ResourcePropertyData.GetResourceProperties(fullPath, SessionDataCache.SandboxPath, false, null);
                if (!resourceProperties.IsShared)
                {
                    return resultCode = SCC_E_FILENOTCONTROLLED;
                }

                // Show the properties dialog
                ResourcePropertyData.ShowJazzPropertiesDialog(fullPath, true);
            }
            catch(Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccProperties", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccPopulateList(int command, int nFiles, string[] fileNames, IntPtr pfnPopulate,  IntPtr pvCallerData, ref int[] pStatus, int flags)
        {
            // Tells the host, through its native callback, about the listed files and their
            // children and returns their statuses. Paths are made full and checked against the
            // sandbox, flag bit 0x01 makes enumeration recursive, QueryInfoOperation gets the
            // status of every child, and PopulateListOperation then calls back with all children,
            // the request paths in filesAndInfo and the statuses.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccPopulateList", new Object[] { command, nFiles, fileNames, pfnPopulate, pvCallerData, pStatus, flags });

                if ((nFiles <= 0) || (fileNames == null) || (fileNames.Length <= 0) || 
                    (IntPtr.Zero.Equals(pfnPopulate)) || (pStatus == null) || (pStatus.Length <= 0))
                {
                    resultCode = SCC_E_NONSPECIFICERROR;
                    return resultCode;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    resultCode = SCC_E_OPNOTSUPPORTED;
                    return resultCode;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    resultCode = SCC_E_PROJNOTOPEN;
                    return resultCode;
                }

                if (!MsscciUtil.ValidatePaths(fileNames))
                {
                    resultCode = SCC_E_INVALIDFILEPATH;
                    return resultCode;
                }

                string[] filePaths = new string[nFiles];
                for (int i = 0; i < nFiles; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(ResilientPath.GetResilientPath(fileNames[i]));
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(filePaths, SessionDataCache.SandboxPath))
                {
                    resultCode = SCC_E_INVALIDFILEPATH;
                    return resultCode;
                }

                // Get the caller's callback
                MsScciTypes.PopListFunc callbackDelegate = (MsScciTypes.PopListFunc)Marshal.GetDelegateForFunctionPointer(pfnPopulate, typeof(MsScciTypes.PopListFunc));
                if ((IntPtr.Zero.Equals(callbackDelegate) || (callbackDelegate == null)))
                {
                    resultCode = SCC_E_NONSPECIFICERROR;
                    return resultCode;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    resultCode = SCC_E_OPNOTSUPPORTED;
                    return resultCode;
                }

                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;

                // Build the list of parent folders and children to operate on based on
                // the input file/folders and recursion/refresh flags
                MsscciUtil.FolderEnumeration folderEnumeration = MsscciUtil.FolderEnumeration.DoNotDescend;
                // Only bit 0x01 is read: set means recursive, clear means no descent into folders.
                if ((flags & 0x01) != 0)
                {
                    folderEnumeration = MsscciUtil.FolderEnumeration.DescendRecursively;
                }

                // Construct the filesAndInfo list. We will use this later for filtering
                List<string> filesAndInfo = new List<string>();
                filesAndInfo.AddRange(filePaths);

                List<string> visitedChildren = new List<string>();
                for (int i = 0; i < filePaths.Length; i++)
                {
                    string parentPath = filePaths[i];
                    MsscciUtil.FolderEnumeration localFolderEnumeration = folderEnumeration;
                    MsscciUtil.EnumerateChildren(parentPath, localFolderEnumeration, delegate(string fullPath)
                    {
                        if (!visitedChildren.Contains(fullPath))
                        {
                            visitedChildren.Add(fullPath);
                        }
                    });
                }

                if (visitedChildren.Count <= 0)
                {
                    TraceLogUtil.TraceWarning("No resource identified for this operation");
                    resultCode = SCC_E_INVALIDFILEPATH;
                    return resultCode;
                }

                string[] allFiles = new string[visitedChildren.Count];
                int[] pAllStatus = new int[visitedChildren.Count];
                visitedChildren.CopyTo(allFiles, 0);
                QueryInfoOperation executeQueryInfo = new QueryInfoOperation(JazzScmScciResourcesUtil.QueryInfo, allFiles, pAllStatus);
                int resultStatus = executeQueryInfo.Execute(null);

                if (resultStatus != BaseOperation.OPERATION_OK)
                {
                    resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultStatus);
                    return resultCode;
                }

                for (int i = 0; i < visitedChildren.Count; i++)
                {
                    // Only children that equal a request path copy their status into pStatus at
                    // that request's position: request [A, B] with children [A, A\x, B] sets
                    // pStatus[0] from A and pStatus[1] from B, while A\x reaches the host only
                    // through the callback.
                    int idx = filesAndInfo.IndexOf(visitedChildren[i]);
                    if ((idx >= 0) && (idx < filesAndInfo.Count))
                    {
                        pStatus[idx] = pAllStatus[i];
                    }
                }

                // Invoke the callback handler
                PopulateListOperation executePopulateList = new PopulateListOperation(JazzScmScciResourcesUtil.Populating_List, allFiles, pAllStatus, callbackDelegate,
                    (MsScciTypes.SCCCOMMAND)command, filesAndInfo, pvCallerData, flags);

                resultStatus = executePopulateList.Execute(null);

                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultStatus);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                resultCode = SCC_E_NONSPECIFICERROR;
                return resultCode;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccPopulateList", resultCode, new Object[] { pStatus });
            }

            return resultCode;
        }

        public virtual int SccSetOption(int option, int val)
        {
            // Stores host options in HostToolInfo: option 2 stores val as user data and option 4
            // stores it as a function pointer; options 1, 3, 5 and 6 give SCC_E_OPNOTSUPPORTED,
            // and any other value returns SCC_OK without change. Only an uninitialized instance is
            // refused.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccSetOption", new Object[] { option, val });

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                switch (option)
                {
                    case 2:
                        {
                            HostToolInfo.DefaultInstance.SccOptionUserData = val;
                            break;
                        }
                    case 4:
                        {
                            HostToolInfo.DefaultInstance.SccOptionNameChangePfn = new IntPtr(val);
                            break;
                        }
                    case 1:
                    case 3:
                    case 5:
                    case 6:
                        resultCode = SCC_E_OPNOTSUPPORTED;
                        break;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccSetOption", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccCreateSubProject(IntPtr hWnd, string user, string parentProjectPath, string subProjectName, ref string auxProjectPath, ref string subProjectPath)
        {
            // Subprojects are not supported; the call stores hWnd and returns
            // SCC_E_OPNOTSUPPORTED.
            int resultCode = SCC_E_OPNOTSUPPORTED;

            TraceLogUtil.OperationStart("SccCreateSubProject", new Object[] { hWnd, user, parentProjectPath, subProjectName, auxProjectPath, subProjectPath });
            HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
            TraceLogUtil.OperationEnd("SccCreateSubProject", resultCode, new Object[] { auxProjectPath, subProjectPath });

            return resultCode;
        }

        public virtual int SccGetParentProjectPath(IntPtr hWnd, string user, string projectPath, ref string auxProjectPath, ref string parentProjectPath)
        {
            // Parent projects are not supported; the call stores hWnd and returns
            // SCC_E_OPNOTSUPPORTED.
            int resultCode = SCC_E_OPNOTSUPPORTED;

            TraceLogUtil.OperationStart("SccGetParentProjectPath", new Object[] { hWnd, user, projectPath, auxProjectPath, parentProjectPath });
            HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
            TraceLogUtil.OperationEnd("SccGetParentProjectPath", resultCode, new Object[] { auxProjectPath, parentProjectPath });

            return resultCode;
        }

        public virtual int SccIsMultiCheckoutEnabled(ref bool pbMultiCheckout)
        {
            // Always sets pbMultiCheckout to true and returns SCC_OK.
            int resultCode = SCC_OK;

            TraceLogUtil.OperationStart("SccIsMultiCheckoutEnabled", new Object[] { });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead
            pbMultiCheckout = true;
            TraceLogUtil.OperationEnd("SccIsMultiCheckoutEnabled", resultCode, new Object[] { pbMultiCheckout });

            return resultCode;
        }

        public virtual int SccWillCreateSccFile(int nFiles, string[] fileNames, ref bool pbSccFiles)
        {
            // Returns SCC_E_OPNOTSUPPORTED but still sets pbSccFiles to false for the caller.
            int resultCode = SCC_E_OPNOTSUPPORTED;

            TraceLogUtil.OperationStart("SccWillCreateSccFile", new Object[] { nFiles, fileNames, pbSccFiles });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;
            pbSccFiles = false;
            TraceLogUtil.OperationEnd("SccWillCreateSccFile", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccBackgroundGet(int nFiles, ref String[] fileName, int flags, int backgroundOperationId)
        {
            // Background get is not supported; only the window handle is cleared.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            TraceLogUtil.OperationStart("SccBackgroundGet", new Object[] { nFiles, fileName, flags, backgroundOperationId });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;
            TraceLogUtil.OperationEnd("SccBackgroundGet", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccPopulateDirList(int nDirs, string[] dirPaths, IntPtr pfnPopulate, IntPtr pvCallerData, int options)
        {
            // Calls the host back for each shared, not deleted directory found under the given
            // directories, and for files too when option bit 0x02 is set. A failed repository
            // connection stops the loop with its converted code, while an exception thrown by the
            // host's callback is traced and the loop goes on.
            int resultCode = SCC_OK;
            try
            {
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                if ((nDirs <= 0) || (dirPaths == null) ||  (dirPaths.Length <= 0) || (IntPtr.Zero.Equals(pfnPopulate)))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                string[] fullDirPaths = new string[nDirs];
                for (int i = 0; i < nDirs; i++)
                {
                    fullDirPaths[i] = ResilientPath.GetFullPath(dirPaths[i]);
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(fullDirPaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // Get the caller's callback
                MsScciTypes.PopDirListFunc callbackDelegate = (MsScciTypes.PopDirListFunc)Marshal.GetDelegateForFunctionPointer(pfnPopulate, typeof(MsScciTypes.PopDirListFunc));
                if ((callbackDelegate == null) || IntPtr.Zero.Equals(callbackDelegate))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Build the list of parent folders and children to operate on based on
                // the input file/folders and recursion/refresh flags
                MsscciUtil.FolderEnumeration folderEnumeration = MsscciUtil.FolderEnumeration.DescendOneLevel;
                // Enumeration goes one level down by default and recursively with bit 0x01:
                // options 0 lists child directories one level down, 0x01 lists them recursively,
                // 0x03 lists files and directories recursively.
                if ((options & 0x01) != 0)
                {
                    folderEnumeration = MsscciUtil.FolderEnumeration.DescendRecursively;
                }

                bool bIncludeFiles = (options & 0x02) != 0;

                IList<string> visitedChildren = new List<string>();
                visitedChildren.Clear();
                for (int i = 0; i < nDirs; i++)
                {
                    string parentPath = fullDirPaths[i];
                    MsscciUtil.FolderEnumeration localFolderEnumeration = folderEnumeration;
                    MsscciUtil.EnumerateChildren(parentPath, localFolderEnumeration, delegate(string fullPath)
                    {
                        if (!visitedChildren.Contains(fullPath))
                        {
                            if (MsscciUtil.IsDirectory(fullPath) || bIncludeFiles)
                            {
                                visitedChildren.Add(fullPath);
                            }
                        }
                    });
                }

                if (visitedChildren.Count <= 0)
                {
                    TraceLogUtil.TraceWarning("SccPopulateDirList(): No resource identified for this operation");
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                foreach (string itemUnderTest in visitedChildren)
                {
                    ITeamRepository repository = null;
                    ITeamRepository targetRepository = null;
                    ResourcePropertyData resourceProperties = null;
                    bool loginWarningShown = true;
                    if (!MsscciUtil.ValidateRepositoryConnections(Dispatcher.CurrentDispatcher,
                            itemUnderTest, SessionDataCache.SandboxPath, true, out resourceProperties, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                    {
                        resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                        break;
                    }

                    if (resourceProperties.IsShared && !resourceProperties.IsDeleted)
                    {
                        try
                        {
                            // The callback receives the caller data, whether the item is a
                            // directory, and its full path; its return value is not read.
                            callbackDelegate(pvCallerData, MsscciUtil.IsDirectory(itemUnderTest), itemUnderTest);
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "SccPopulateList(): Error invoking callback");
                            RTCTrace.Exception(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccPopulateDirList", resultCode, new Object[] { });
            }

            return resultCode;
        }

        public virtual int SccQueryChanges(int nFiles, string[] fileNames, IntPtr pfnCallback, IntPtr pvCallerData)
        {
            // Not supported; only traces and clears the window handle.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            TraceLogUtil.OperationStart("SccQueryChanges", new Object[] { nFiles, fileNames, pfnCallback, pvCallerData });
            HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead
            TraceLogUtil.OperationEnd("SccQueryChanges", resultCode, new Object[] { });

            return resultCode;
        }

        public virtual int SccGetUserOption(int option, ref int pVal)
        {
            // Only option 1 is answered, with pVal set to 1 and SCC_OK; any other option returns
            // SCC_E_OPNOTSUPPORTED and leaves pVal as passed.
            int resultCode = SCC_E_OPNOTSUPPORTED;
            try
            {
                TraceLogUtil.OperationStart("SccGetUserOption", new Object[] { option });
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                switch (option)
                {
                    case 1:
                        pVal = 1;
                        resultCode = SCC_OK;
                        break;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccGetUserOption", resultCode, new Object[] { pVal });
            }

            return resultCode;
        }

        public virtual int SccGetExtendedCapabilities(int sccExCap, ref bool pbSupported)
        {
            // pbSupported is set only for the listed capabilities; for the rest it keeps the
            // caller's value and the result is SCC_E_OPNOTSUPPORTED.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccGetExtendedCapabilities", new Object[] { sccExCap });
                HostToolInfo.DefaultInstance.ClientHWnd = IntPtr.Zero;  // Regarding ClientHWnd, SourceSafe uses lpTextOutProc instead

                switch (sccExCap)
                {
                    // The capabilities listed here return OK and set pbSupported; every other
                    // one returns OPNOTSUPPORTED.
                    case 1:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                    case 9:
                        pbSupported = true;
                        break;
                    default:
                        resultCode = SCC_E_OPNOTSUPPORTED;
                        break;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccGetExtendedCapabilities", resultCode, new Object[] { pbSupported });
            }

            return resultCode;
        }

        public virtual int SccEnumChangedFiles(IntPtr hWnd, int nFiles, string[] fileNames, ref int[] pIsFileDifferent)
        {
            // Marks, for each of the first nFiles files, whether it differs from the repository:
            // the paths are made full and checked for a repository connection one by one, then
            // GetResourceSyncStatusOperation computes sync status for all of them, and a non-null
            // status becomes 1, a null one 0. The first connection failure returns its converted
            // code.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccEnumChangedFiles", new Object[] { hWnd, nFiles, fileNames });
                // Validate inputs
                if ((nFiles <= 0) || (fileNames == null) || (fileNames.Length <= 0) || (pIsFileDifferent == null) || (pIsFileDifferent.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(fileNames, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;
                
                string[] visitedChildren = new string[fileNames.Length];
                
                for (int i = 0; i < nFiles; i++)
                {
                    visitedChildren[i] = ResilientPath.GetFullPath(fileNames[i]);
                    // Repo info lookup is required, because to list incoming changeset information we use a combination of the sourceRepo.itemId and targetRepo.itemId (remotePath)
                    ResourcePropertyData resourceProperties = null;
                    bool loginWarningShown = true;
                    ITeamRepository repository = null;
                    ITeamRepository targetRepository = null;
                    if (!MsscciUtil.ValidateRepositoryConnections(Dispatcher.CurrentDispatcher,
                            visitedChildren[i], SessionDataCache.SandboxPath, true, out resourceProperties, ref loginWarningShown, out repository, out targetRepository, out resultCode, null))
                    {
                        resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
                        return resultCode;
                    }
                }

                GetResourceSyncStatusOperation executeGetResourceSyncStatus = new GetResourceSyncStatusOperation(JazzScmScciResourcesUtil.GettingSyncStatus, visitedChildren, SessionDataCache.SandboxPath);
                resultCode = executeGetResourceSyncStatus.Execute(null);
                // Cancel maps to SCC_I_OPERATIONCANCELED, an invalid path to
                // SCC_E_INVALIDFILEPATH, and any other failure to SCC_E_OPNOTPERFORMED, with
                // nothing written to pIsFileDifferent.
                if (resultCode != BaseOperation.OPERATION_OK)
                {
                    if (resultCode == BaseOperation.OPERATION_CANCELLED)
                    {
                        resultCode = SCC_I_OPERATIONCANCELED;
                    }
                    else if (resultCode == BaseOperation.OPERATION_ERR_INVALID_FILE_PATH)
                    {
                        resultCode = SCC_E_INVALIDFILEPATH;
                    }
                    else
                    {
                        resultCode = SCC_E_OPNOTPERFORMED;
                    }
                    return resultCode;
                }

                // Populate the results array accordingly
                for (int i = 0; i < nFiles; i++)
                {
                    pIsFileDifferent[i] = 0;
                    pIsFileDifferent[i] = (executeGetResourceSyncStatus.SyncStatus[i] != null) ? 1 : 0;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccEnumChangedFiles", resultCode, new Object[] { pIsFileDifferent });
            }

            return resultCode;
        }

        public virtual int SccRemoveDir(IntPtr hWnd, int nDirs, string[] dirNames, string comment, int flags, IntPtr options)
        {
            // Removes directories from source control the way SccRemove removes files, with
            // RemoveOperation and the same result mapping; here every entry of dirNames is used
            // regardless of nDirs.
            int resultCode = SCC_OK;
            try
            {
                TraceLogUtil.OperationStart("SccRemoveDir", new Object[] { hWnd, nDirs, dirNames, comment, flags, options  });
                // Validate inputs
                if ((nDirs <= 0) || (dirNames == null) || (dirNames.Length <= 0))
                {
                    return resultCode = SCC_E_NONSPECIFICERROR;
                }

                // Operation begins
                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_UNKNOWN)
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                if (m_state == EJazzScmScciState.JAZZ_SCM_SCCI_STATE_INITIALIZED)
                {
                    return resultCode = SCC_E_PROJNOTOPEN;
                }

                if (!MsscciUtil.ValidatePaths(dirNames))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                string[] filePaths = new string[dirNames.Length];
                for (int i = 0; i < dirNames.Length; i++)
                {
                    filePaths[i] = ResilientPath.GetFullPath(dirNames[i]);
                }

                if (!MsscciUtil.ValidateCommonSandboxPath(filePaths, SessionDataCache.SandboxPath))
                {
                    return resultCode = SCC_E_INVALIDFILEPATH;
                }

                // STA requirements
                if (!MsscciUtil.ValidateThreadApartmentState())
                {
                    return resultCode = SCC_E_OPNOTSUPPORTED;
                }

                // Set the HWND for use throughout the rest of the code
                HostToolInfo.DefaultInstance.ClientHWnd = hWnd;

                RemoveOperation executeRemove = new RemoveOperation(JazzScmScciResourcesUtil.Removing_Dirs, filePaths, comment, m_sessionData);
                resultCode = executeRemove.Execute(null);
                if (resultCode == RemoveOperation.REMOVE_ERR_CHECKIN_FAILED ||
                    resultCode == RemoveOperation.REMOVE_ERR_DELIVER_FAILED ||
                    resultCode == RemoveOperation.REMOVE_ERR_ASSOCIATE_WI_FAILED)
                    return resultCode = SCC_E_OPNOTPERFORMED;

                resultCode = MsscciUtil.ConvertBaseOpErrorToMsScciError(resultCode);
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                return resultCode = SCC_E_NONSPECIFICERROR;
            }
            finally
            {
                TraceLogUtil.OperationEnd("SccRemoveDir", resultCode, new Object[] { });
            }

            return resultCode;
        }

        /// <summary>
        /// HRESULT-style codes used by the preference and pending-changes methods below instead of
        /// SCC_* codes.
        /// </summary>
        private const int S_OK = 0;
        /// <summary>
        /// 0x80070057 is 2147942487 as an unsigned literal, beyond int.MaxValue, so unchecked is
        /// needed to reinterpret its bits as the int -2147024809.
        /// </summary>
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        /// <summary>
        /// Reads the user preference with the given MsScciTypes.ERtcSccUserPreference id: flags as
        /// "True"/"False", the trace level as its number, the compare tool settings from the tool
        /// in use. An unknown id, or a tool setting while no tool is chosen, gives E_INVALIDARG.
        /// </summary>
        public virtual int GetUserPreference(int userPrefId, ref string prefVal)
        {
            // The preference objects are read once; tool is the current compare tool and may be
            // null, which matters only for the tool-specific ids in the default branch.
            var scc = MsScciPreferenceManager.DefaultInstance.SccPreferences;
            var compare = MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences;
            var tool = compare.CurrentTool;
            switch ((MsScciTypes.ERtcSccUserPreference)userPrefId)
            {
                case MsScciTypes.ERtcSccUserPreference.CHECKOUT_LOCKFILE: prefVal = scc.LockFileOnCheckout.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.UNDOCHECKOUT_UNLOCKFILE: prefVal = scc.UnlockFileOnUndoCheckout.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.CHECKIN_DELIVERCHANGES: prefVal = scc.DeliverChangesOnCheckIn.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.CHECKIN_UNLOCKFILEAFTERDELIVERING: prefVal = scc.UnlockFileOnDeliver.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.PENDINGCHANGES_AUTOOPENATSTARTUP: prefVal = scc.AutoOpenPendingChanges.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.ASSOCIATE_WORKITEM_CHECKIN: prefVal = scc.AssociateWorkitemOnCheckIn.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.GET_OVERWRITELOCAL: prefVal = scc.GetOverwriteLocal.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER: prefVal = scc.MiscAlwaysFetchPropertiesFromServer.ToString(); break;
                // The trace level is written as its number, so TraceLevel.Info gives "3", the form
                // SetUserPreference accepts.
                case MsScciTypes.ERtcSccUserPreference.MISCELLANEOUS_GLOBALTRACELEVEL: prefVal = ((int)scc.GlobalTraceLevel).ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.REMOVE_KEEPLOCALFILE: prefVal = scc.KeepLocalFileAfterRemove.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.REMOVE_DELIVERFILES: prefVal = scc.DeliverFilesAfterRemove.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.RENAME_KEEPLOCALFILE: prefVal = scc.KeepLocalFileAfterRename.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.RENAME_DELIVERFILES: prefVal = scc.DeliverFilesAfterRename.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.UILANGUAGE_USESYSTEMLOCALE: prefVal = MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_USEEXTERNALTOOL: prefVal = compare.UseExternalEditor.ToString(); break;
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOLTOUSE: prefVal = compare.CurrentToolName; break;
                default:
                    // Ids not handled above are tool settings or unknown; prefVal is left
                    // unchanged on the E_INVALIDARG returns.
                    if (tool == null)
                    {
                        return E_INVALIDARG;
                    }
                    switch ((MsScciTypes.ERtcSccUserPreference)userPrefId)
                    {
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYEXECUTABLEPATH: prefVal = tool.TwoWayCompareExecutable; break;
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYLOCALCOMPAREARGSFORMAT: prefVal = tool.TwoWayLocalArgs; break;
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYREMOTECOMPAREARGSFORMAT: prefVal = tool.TwoWayRemoteArgs; break;
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_SUPPORTSTHREEWAYCOMPARE: prefVal = tool.SupportsThreeWayCompare.ToString(); break;
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_THREEWAYEXECUTABLEPATH: prefVal = tool.ThreeWayCompareExecutable; break;
                        case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_THREEWAYARGSFORMAT: prefVal = tool.ThreeWayCompareArgs; break;
                        default: return E_INVALIDARG;
                    }
                    break;
            }
            return S_OK;
        }

        /// <summary>
        /// Sets and stores the user preference with the given id. A value that does not convert
        /// to the preference's type ("true"/"false" for flags, a number for the trace level), an
        /// unknown id or a tool setting while no tool is chosen gives E_INVALIDARG.
        /// </summary>
        public virtual int SetUserPreference(int userPrefId, string prefVal)
        {
            var scc = MsScciPreferenceManager.DefaultInstance.SccPreferences;
            var compare = MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences;
            var tool = compare.CurrentTool;
            var id = (MsScciTypes.ERtcSccUserPreference)userPrefId;
            bool flag;
            int number;
            // Parsed once up front; Boolean.TryParse accepts "true" and "false" in any letter
            // case, and isFlag is only consulted for the ids that pass the first switch.
            bool isFlag = Boolean.TryParse(prefVal, out flag);
            switch (id)
            {
                case MsScciTypes.ERtcSccUserPreference.MISCELLANEOUS_GLOBALTRACELEVEL:
                    // Accepts 0 to 4, the TraceLevel values Off through Verbose: "3" sets Info,
                    // while "5" or "x" returns E_INVALIDARG.
                    if (!Int32.TryParse(prefVal, out number) || number < 0 || number > 4)
                    {
                        return E_INVALIDARG;
                    }
                    scc.GlobalTraceLevel = (System.Diagnostics.TraceLevel)number;
                    return S_OK;
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOLTOUSE:
                    // The tool name is stored as given, then the compare editor settings are
                    // stored.
                    compare.CurrentToolName = prefVal;
                    compare.StoreExternalCompareEditor();
                    return S_OK;
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYEXECUTABLEPATH:
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYLOCALCOMPAREARGSFORMAT:
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYREMOTECOMPAREARGSFORMAT:
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_THREEWAYEXECUTABLEPATH:
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_THREEWAYARGSFORMAT:
                    // String tool settings need a current tool and return E_INVALIDARG without
                    // one; after the change the compare editor settings are stored.
                    if (tool == null)
                    {
                        return E_INVALIDARG;
                    }
                    if (id == MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYEXECUTABLEPATH) tool.TwoWayCompareExecutable = prefVal;
                    else if (id == MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYLOCALCOMPAREARGSFORMAT) tool.TwoWayLocalArgs = prefVal;
                    else if (id == MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_TWOWAYREMOTECOMPAREARGSFORMAT) tool.TwoWayRemoteArgs = prefVal;
                    else if (id == MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_THREEWAYEXECUTABLEPATH) tool.ThreeWayCompareExecutable = prefVal;
                    else tool.ThreeWayCompareArgs = prefVal;
                    compare.StoreExternalCompareEditor();
                    return S_OK;
            }
            // Flag ids need a value that parses as a bool, and the three-way support flag also
            // needs a current tool; an id with no case in the switch below, such as an unknown
            // one, returns E_INVALIDARG from its default.
            if (!isFlag || (id == MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_SUPPORTSTHREEWAYCOMPARE && tool == null))
            {
                return E_INVALIDARG;
            }
            switch (id)
            {
                case MsScciTypes.ERtcSccUserPreference.CHECKOUT_LOCKFILE: scc.LockFileOnCheckout = flag; break;
                case MsScciTypes.ERtcSccUserPreference.UNDOCHECKOUT_UNLOCKFILE: scc.UnlockFileOnUndoCheckout = flag; break;
                case MsScciTypes.ERtcSccUserPreference.CHECKIN_DELIVERCHANGES: scc.DeliverChangesOnCheckIn = flag; break;
                case MsScciTypes.ERtcSccUserPreference.CHECKIN_UNLOCKFILEAFTERDELIVERING: scc.UnlockFileOnDeliver = flag; break;
                case MsScciTypes.ERtcSccUserPreference.PENDINGCHANGES_AUTOOPENATSTARTUP: scc.AutoOpenPendingChanges = flag; break;
                case MsScciTypes.ERtcSccUserPreference.ASSOCIATE_WORKITEM_CHECKIN: scc.AssociateWorkitemOnCheckIn = flag; break;
                case MsScciTypes.ERtcSccUserPreference.GET_OVERWRITELOCAL: scc.GetOverwriteLocal = flag; break;
                case MsScciTypes.ERtcSccUserPreference.MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER: scc.MiscAlwaysFetchPropertiesFromServer = flag; break;
                case MsScciTypes.ERtcSccUserPreference.REMOVE_KEEPLOCALFILE: scc.KeepLocalFileAfterRemove = flag; break;
                case MsScciTypes.ERtcSccUserPreference.REMOVE_DELIVERFILES: scc.DeliverFilesAfterRemove = flag; break;
                case MsScciTypes.ERtcSccUserPreference.RENAME_KEEPLOCALFILE: scc.KeepLocalFileAfterRename = flag; break;
                case MsScciTypes.ERtcSccUserPreference.RENAME_DELIVERFILES: scc.DeliverFilesAfterRename = flag; break;
                case MsScciTypes.ERtcSccUserPreference.UILANGUAGE_USESYSTEMLOCALE: MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI = flag; break;
                // Only the compare-tool flags are followed by StoreExternalCompareEditor; the
                // other flags are just assigned to their preference properties here.
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_USEEXTERNALTOOL: compare.UseExternalEditor = flag; compare.StoreExternalCompareEditor(); break;
                case MsScciTypes.ERtcSccUserPreference.COMPARETOOL_TOOL_SUPPORTSTHREEWAYCOMPARE: tool.SupportsThreeWayCompare = flag; compare.StoreExternalCompareEditor(); break;
                default: return E_INVALIDARG;
            }
            return S_OK;
        }

        /// <summary>
        /// Shows the pending changes window of the open project's sandbox.
        /// </summary>
        public virtual int OpenPendingChangesView()
        {
            // Needs an open project and a recorded sandbox; otherwise E_INVALIDARG.
            if (m_state != EJazzScmScciState.JAZZ_SCM_SCCI_STATE_CONNECTED || String.IsNullOrEmpty(SessionDataCache.SandboxPath))
            {
                return E_INVALIDARG;
            }
            MsScciPcViewer.Instance.ShowPendingChangesView(SessionDataCache.SandboxPath, false);
            return S_OK;
        }

        public virtual int ClosePendingChangesView()
        {
            // Needs only an open project; the pending changes view is then closed.
            if (m_state != EJazzScmScciState.JAZZ_SCM_SCCI_STATE_CONNECTED)
            {
                return E_INVALIDARG;
            }
            MsScciPcViewer.Instance.ClosePendingChangesView();
            return S_OK;
        }
    }
}
