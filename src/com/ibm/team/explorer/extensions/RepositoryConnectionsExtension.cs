using com.ibm.team.explorer.admin;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.extensions.@namespace.resources;
using com.ibm.team.explorer.scm;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.foundation.ui.explorer.controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.explorer.repositoryconnections;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.process;
using MessageBox = System.Windows.MessageBox;
using Resources = com.ibm.team.explorer.extensions.@namespace.resources.RepositoryConnectionsExtensionResources;
using UserControl = System.Windows.Controls.UserControl;


namespace com.ibm.team.explorer.extensions.@namespace
{
    #region PreloadedClasses
    // COM class identity; changing it breaks the existing shell registration.
    [Guid("4A0019AD-A05F-4821-A4E8-CBDA5F5B6C89")]
    #endregion
    [ComVisible(true)]
    public class RepositoryConnectionExtension : IRepositoryConnectionExtension_C
    {
        #region Instance variables

        private SiteWrapper _mSiteWrapper;
        private WPFControlContainer _container;
        private ISharedPageControl _view;

        /// <summary>
        /// Holds the title and is used as the title for the hosted window. It is supposed to be localized.
        /// The field is not readonly because it is used in COM registration.
        /// </summary>
        public static string MTitle = Resources.WinRTC;

        /// <summary>
        /// Must match the one in the .reg file that is used for registry addins of shell.
        /// The field is not readonly because it is used in COM registration.
        /// </summary>
        public static Guid MGuid = new Guid("0C5E1139-0DE6-4FDD-A3B6-DF1451BC0BF6");

        /// <summary>
        /// Must match the one in the .reg file that is used for registry addins of shell.
        /// The field is not readonly because it is used in COM registration.
        /// </summary>
        public static String MIcon = "";

        #endregion

        #region Constructors

        public RepositoryConnectionExtension()
        {
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Inside constructor");
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            // Clearing before adding keeps menus from being contributed twice, because each new
            // extension instance registers again.
            registry.RemoveAllContextMenuContributions(typeof(RepositoryWrapper));
            registry.RemoveAllContextMenuContributions(typeof(ProjectAreaWrapper));
            registry.AddContextMenuContribution(typeof(RepositoryWrapper),
                                                new RepositoryConnectionContextMenu());
            registry.AddContextMenuContribution(typeof(ProjectAreaWrapper),
                                                new ProjectAreaContextMenu());
            RTCTrace.Msg(TraceLevel.Info,
                          string.Format(CultureInfo.CurrentUICulture,
                                    "Exiting constructor for: {0}", ToString()));
        }
        #endregion

        #region Extension Interface
        /// <summary>
        /// Initializes the RTC client services, the UI provider, tracing and the SCM.
        /// </summary>
        private void InitializeRTC()
        {                        
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Begin");                        
            // Replaces any provider that is missing or of another type, so this shell always works
            // with its own UI provider.
            if (ClientUIEnvironment.CurrentClientUIProvider == null || !(ClientUIEnvironment.CurrentClientUIProvider is WinExplorerClientUIProvider))
            {
                ClientUIEnvironment.CurrentClientUIProvider = new WinExplorerClientUIProvider();                
            }                                    
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Getting Logger");                                    
            Logger logger = Logger.DefaultInstance;
            // Raised to Info first so startup is traced; later replaced by the level from
            // preferences when they load.
            logger.LastKnownTraceSwitch.Level = TraceLevel.Info;

            try
            {
                RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Starting All mediators");
                // These calls only force the singletons and mediators to start; their results are
                // discarded on purpose. A failure in any of them is logged and startup continues.
                ProcessFactory.GetProcessClient();
                TeamPlatform.GetTeamRepositoryClient();
                TeamPlatform.GetTeamRepositoryEventMediator();
                var processMediator = ProcessEventMediator.DefaultInstance;
                var transportError = TransportErrorEventMediator.DefaultInstance;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Unable to initialize clients " + e);
            }

            try
            { 
                RTCShellPreferencesManager preferencesManager = RTCShellPreferencesManager.DefaultInstance;
                // If the preferences fail to load, tracing stays at Info.
                logger.LastKnownTraceSwitch.Level = preferencesManager.GetGeneralPreferences().TracingLevel;                
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "RepositoryConnectionExtension: Unable to load preferences " + e);
            }

            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:InitializeRTC :: Initializing SCM");
            // Reading the instance is enough to start the SCM; unlike the others this is not
            // wrapped, so a failure here leaves CreateViewWindow by exception.
            var initializer = ScmInitializer.DefaultInstance;
            try
            {
                // Touching the instance starts auto-login; a failure is only logged.
                var autoLoginHandler = RepositoryAutoLoginHandler.DefaultInstance;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Unable to autologin " + e);
            }

        }
        /// <summary>
        /// Returns the window handle of the view.
        /// </summary>
        public IntPtr GetViewWindow()
        {
            // Zero before CreateViewWindow or after DestroyViewWindow.
            return _container == null ? IntPtr.Zero : _container.Handle;
        }

        /// <summary>
        /// Explorer View extension that is RTC specific and can be a .Net UserControl. 
        /// This view is displayed when RTC is switched to the Advanced mode. When switched to Basic Mode the CreateViewWindow is invoked to inject Connect to Concert View   
        /// </summary>
        public IntPtr CreateViewWindow()
        {            
            //
            // Initialize RTC Services
            //
            InitializeRTC();                      

            //
            // Create .Net User Control
            //
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Creating StartupView");                        
            UserControl control;
            // Basic mode gets the simple connect view; every other mode gets the full startup
            // view.
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic))
            {
                _view = new RTCBasicModeStartupView();
                control = _view as UserControl;
            }
            else
            {
                _view = new RTCStartupView();
                control = _view as UserControl;
            }

            _container = new WPFControlContainer(control);
            // Registers the mode-change handler on every call; DestroyViewWindow must run between
            // calls, or the handler is attached twice.
            RegisterEventHandlers();
            SetFocusHandlers();
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Starting ContributeLogPaths");
            ContributeLogPaths logPaths = ContributeLogPaths.Instance;
            try
            {
                RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Registering ContributeLogPaths");
                // A failure only disables log path contributions; the view is still returned.
                ContributeLogPaths.registerIFSEventListener();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + e);
            }

            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension:GetViewWindow :: Begin");  
            return _container == null ? IntPtr.Zero : _container.Handle;                    
        }


        /// <summary>
        /// Handlers go on both the Forms container and the hosted WPF control because focus can
        /// land in either one; RemoveFocusHandlers must mirror this exactly.
        /// </summary>
        private void SetFocusHandlers()
        {
            if(_container != null)
            {
                _container.GotFocus += GotFocusHandler;
                _container.LostFocus += LostFocusHandler;
                if (_container.WpfControl != null)
                {
                    _container.WpfControl.GotFocus += GotFocusHandler;
                    _container.WpfControl.LostFocus += LostFocusHandler;
                }
            }
        }

        private void RemoveFocusHandlers()
        {
            if (_container != null)
            {
                _container.GotFocus -= GotFocusHandler;
                _container.LostFocus -= LostFocusHandler;
                if(_container.WpfControl != null)
                {
                    _container.WpfControl.GotFocus -= GotFocusHandler;
                    _container.WpfControl.LostFocus -= LostFocusHandler;
                }

            }
        }

        /// <summary>
        /// One can register for mode switch events and other ui related events here.
        /// </summary>
        private void RegisterEventHandlers()
        {
            ShellModeEventsMediator.DefaultInstance.ModeChangeEvent += OnSwitchModeChangeEvent;
        }

        /// <summary>
        /// We have to unregister our event handler. Otherwise old windows may not be garbage collected and held by events.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Without this the mediator singleton keeps this instance, and the disposed view it
            // held, alive.
            ShellModeEventsMediator.DefaultInstance.ModeChangeEvent -= OnSwitchModeChangeEvent;
        }

        /// <summary>
        /// Release existing .Net control and its underlying entity/ objects. Release any event leases too.
        /// </summary>
        public void DestroyViewWindow()
        {
            RTCTrace.Msg(TraceLevel.Info, "Entering RepositoryConnectionExtension:DestroyViewWindow");
            if (_container != null && !_container.IsDisposed)
            {
                // The view is cleaned up before the container is disposed so it can still reach
                // its controls.
                _view.Cleanup();
                RemoveFocusHandlers();
                _container.Dispose();
                _container = null;
                _view = null;
            }
            
            if (_mSiteWrapper != null)
            {
                _mSiteWrapper.Dispose();
                _mSiteWrapper = null;
            }
            // Runs even when there is no container, so calling this method twice is harmless.
            UnregisterEventHandlers();                        
            RTCTrace.Msg(TraceLevel.Info, "Exiting RepositoryConnectionExtension:DestroyViewWindow");            
        }

        /// <summary>
        /// We recieve the backpointer to eclipse extension site object here that has IP to methods to IS from Shell eg: OnFocusChange
        /// </summary>
        public void SetSite(IInputObjectSite site)
        {
            // dispose of the old input object site
            if (_mSiteWrapper != null)
            {
                _mSiteWrapper.Dispose();
                _mSiteWrapper = null;
            }

            if (site == null) return;
            _mSiteWrapper = new SiteWrapper(site);
        }

        /// <summary>
        /// Returns 0 if the view window contains the focus, else returns 1
        /// </summary>
        public long HasFocus()
        {
            // The inverted values (0 focused, 1 not) are what the shell expects, and having no
            // view counts as not focused.
            return _container != null ? (_container.ContainsFocus ? 0 : 1) : 1;
        }


        /// <summary>
        /// Respond to keyboard events to enable integration in Tab navigation in Shell.
        /// </summary>
        public void TranslateAcceleratorIO(ref MSG lpMsg)
        {
            // Every message is translated and dispatched to the hosted window, so Tab and other
            // keys reach the controls.
            User32.TranslateMessage(ref lpMsg);
            User32.DispatchMessageW(ref lpMsg);
        }

        /// <summary>
        /// Set focus to view window when the extension is activated via a tab.
        /// </summary>
        public void Activate()
        {
            _container?.Focus();
        }

        #endregion

        protected void GotFocusHandler(object sender, EventArgs e)
        {
            HandleFocusChanged(true);
        }

        protected void LostFocusHandler(object sender, EventArgs e)
        {
            HandleFocusChanged(false);
        }

        private void HandleFocusChanged(Boolean hasFocus)
        {
            // Focus changes are not reported until the shell has given a site and a view exists.
            if (_mSiteWrapper == null || _container == null) return;


            IntPtr extensionObjAddress = IntPtr.Zero;
            try
            {
                // The shell needs this object's IUnknown pointer; GetIUnknownForObject adds a
                // reference, which Release below balances.
                extensionObjAddress = Marshal.GetIUnknownForObject(this);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, e);
            }

            if (extensionObjAddress == IntPtr.Zero) return;

            // The shell takes 1 for gained and 0 for lost focus.
            _mSiteWrapper.Site.OnFocusChangeIS(extensionObjAddress, hasFocus ? 1 : 0);
            Marshal.Release(extensionObjAddress);
        }

        /// <summary>
        /// Switch to differen UI when the mode of operation changes
        /// </summary>
        private void OnSwitchModeChangeEvent(object sender, ShellModeEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : OnSwitchModeChangeEvent");
            try
            {
                
                // Mode events can arrive on any thread; the view swap is marshalled to the WPF
                // control's dispatcher thread.
                if (_container != null && !_container.IsDisposed)
                {                    
                    UserControl control = _view as UserControl;
                    Dispatcher dispatcher = control.Dispatcher;

                    if (dispatcher == null) return;
                    dispatcher.Invoke(new ThreadStart(() =>
                     {
                         // Old handlers are removed before the view changes, because
                         // RemoveFocusHandlers detaches from the WpfControl that is current at
                         // that moment.
                         if (_view != null) _view.Cleanup();
                         RemoveFocusHandlers();
                         _view = null;
                         UserControl innerControl;
                         if (e.Mode.Equals(ModeOfOperation.Basic))
                         {
                             _view = new RTCBasicModeStartupView();
                             innerControl = _view as UserControl;
                         }
                         else
                         {
                             _view = new RTCStartupView();
                             innerControl = _view as UserControl;
                         }

                         // The container is kept, so the window handle the shell holds stays valid
                         // across the mode switch.
                         _container.ChangeChild(innerControl);

                         SetFocusHandlers();
                         _container.Invalidate();
                     }));                     
                }
                
            }                    
            catch (Exception ex)
            {
                // Exceptions are only traced, so a failed switch never propagates back into the
                // mediator.
                RTCTrace.Exception(ex);
            }
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionExtension : Exit OnSwitchModeChangeEvent");
        }

    }
}
