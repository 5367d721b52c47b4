/*
 * Hosts the port details and port output sections in an expander grid and feeds both sections the
 * same sync view. Initialize loads the sync view through an OperationRunner with a hidden progress
 * viewer, and the completion callback initializes both sections. Sync-view events from the
 * mediator and port-cache updates are passed to the dispatcher at Send priority and re-initialize
 * the sections. The constructor subscribes to sync-view events and UnregisterEvents removes that
 * subscription.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using TcFilesystemAPI = com.ibm.team.filesystem.client;
using TcFilesystemRest = com.ibm.team.filesystem.rest.client.sync;
using TcFoundationOperation = com.ibm.team.foundation.core.operationrunner;
using TcExpander = com.ibm.team.foundation.ui.usercontrols.expander;
using TcSEM = com.ibm.team.filesystem.client.SyncEventsMediator;
using TcUiResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;

namespace com.ibm.team.filesystem.ui.portui
{
    /// <summary>
    /// Interaction logic for CurrentPortTab.xaml
    /// </summary>
    public partial class CurrentPortTab : UserControl
    {
        #region Instance Vars
        /// <summary>
        /// Holds both expander items and is handed to FlexiGrid in DisplaySections.
        /// </summary>
        private readonly TcExpander.SectionCollection sections;

        /// <summary>
        /// Stores the last sync view received, including null when a load returns nothing.
        /// </summary>
        private TcFilesystemRest.SyncViewDTO cachedSyncViewDto;

        /// <summary>
        /// Field initializers create both sections before the constructor body builds the expander
        /// items around them.
        /// </summary>
        private CurrentPortDetailsSection currentPortDetailsSection = new CurrentPortDetailsSection();
        private CurrentPortOutputSection currentPortOutputSection = new CurrentPortOutputSection();

        #endregion

        public PortEditorDataProvider EditorDataProvider { get; private set; }

        #region Initialize and display sections

        #region Constructor

        public CurrentPortTab()
        {
            InitializeComponent();

            // Supplies the data template FlexiGrid uses to render each section.
            FlexiGrid.ExpanderTemplateProviderDelegate = GetPortSectionDataTemplate;

            // VERY IMPORTANT: Create the sections and add them to the expander grid 
            sections = new TcExpander.SectionCollection();
            // The details section gets the menu item and the filter handler from
            // CurrentPortDetailsSection. The output section below gets neither.
            PortSectionExpanderItem sectionPortDetails = new PortSectionExpanderItem(TcUiResources.PortEditor_PortDetailSectionName, currentPortDetailsSection.GetContributedMenuitem(), currentPortDetailsSection, true, new PortSectionExpanderItem.FilterClickHandler(currentPortDetailsSection.FilterResolvedItems), true, 2) { SectionVisible = true };
            sections.Add(sectionPortDetails);
            PortSectionExpanderItem sectionPortOutput = new PortSectionExpanderItem(TcUiResources.PortEditor_PortOutputSectionName, null, currentPortOutputSection, true, 3) { SectionVisible = true };
            sections.Add(sectionPortOutput);
            // This subscription stays in place until UnregisterEvents is called.
            TcSEM.DefaultInstance.SyncViewEvent += OnSyncViewEvent;
            DisplaySections();
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Initialize #1
        /// Loads the sync view on a background thread and then proceeds to initialize #2 
        /// </summary>
        public void Initialize(PortEditorDataProvider dataProvider)
        {
            // Public entry point; the sections are filled later, when the sync view has been
            // loaded.
            InitializeOnBackgroundThread(dataProvider);
        }

        //[Initialize] - Helper Methods
		#region Main Execution (Initialize -> Initialize -> DisplaySections )
        /// <summary>
        /// Initialize #2. 
        /// Initializes the sections with the given sync view. 
        /// </summary>
        private void Initialize(PortEditorDataProvider dataProvider, TcFilesystemRest.SyncViewDTO syncViewDto)
        {
            // The provider and the sync view are stored even when either is null. The sections are
            // initialized only when both are present.
            EditorDataProvider = dataProvider;
            cachedSyncViewDto = syncViewDto;
            if (dataProvider != null && syncViewDto != null)
            {
                currentPortDetailsSection.Initialize(dataProvider, syncViewDto);
                currentPortOutputSection.Initialize(dataProvider, syncViewDto);
            }
        }
        #endregion

        private TcExpander.AbstractExpanderDataTemplate GetPortSectionDataTemplate()
        {
            return new PortSectionDataTemplate
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(1, 0, 1, 0),
            };
        }
		#endregion



        /// <summary>
        /// Ignores events without a DTO. It uses the provider held when the event arrives and runs
        /// Initialize through the dispatcher.
        /// </summary>
        private void OnSyncViewEvent(Object o, TcSEM.SyncViewEventArgs e)
        {
            TcFilesystemRest.SyncViewDTO syncViewDto = e.SyncViewDTO;
            if (syncViewDto != null)
            {
                RefreshOnSyncViewEvent rfsh = new RefreshOnSyncViewEvent(Initialize);
                this.Dispatcher.BeginInvoke(rfsh, DispatcherPriority.Send, new Object[] { EditorDataProvider, syncViewDto });
            }
        }

        private void RefreshSections()
        {
            // Reloads the sync view from the client instead of reusing cachedSyncViewDto.
            Initialize(EditorDataProvider);
        }

        private void DisplaySections()
        {
            // OPEN ATTENTION. MUST be called from GUI Thread.
            FlexiGrid.UpdateSectionsData(sections);
            FlexiGrid.DisplaySections();
        }

        // SECTION 1 -> Initialize
        /// <summary>
        /// Only the Sync View Operatons executes on a separate thread. All GUI update operations execute on the GUI Thread.
        /// </summary>
        private void InitializeOnBackgroundThread(PortEditorDataProvider dataProvider)
        {
            // Stored before the checks so the provider is kept even when no load starts.
            EditorDataProvider = dataProvider;
            if (dataProvider == null || dataProvider.EditorInput == null)
            {
                return;
            }

            //
            // The operation is run with a HiddenProgressViewer as I don't want the editor to flicker at any time. 
            // We rely on the UI-Blocking operations running the GetSyncView in a progress group (as well as ProcessPortingEditor) to show the busy cursor.
            // Because having a groupd already means, a busy cursor is already being shown.   
            //
            TcFoundationOperation.OperationRunner<PortEditorInput, TcFilesystemRest.SyncViewDTO> operation =
                new TcFoundationOperation.OperationRunner<PortEditorInput, TcFilesystemRest.SyncViewDTO>(new TcFoundationOperation.HiddenProgressViewer());

            // GetSyncViewDto does the work, and the delegate receives its result or exception. An
            // exception is only traced; a null result leaves the sections as they were.
            operation.Run(GetSyncViewDto, dataProvider.EditorInput, delegate(PortEditorInput input, TcFilesystemRest.SyncViewDTO syncViewDto, bool isCancelled, System.Exception exception)
            {
                if (exception != null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Error getting syncViewDto, port editor sections can not be refreshed: " + exception);
                }
                cachedSyncViewDto = syncViewDto;
                if (syncViewDto != null)
                {
                    Initialize(dataProvider, syncViewDto);
                }
            });

        }

        private TcFilesystemRest.SyncViewDTO GetSyncViewDto(PortEditorInput input, TcFoundationOperation.IProgressMonitor monitor)
        {
            // Reserves 10 units of work, 8 of which are handed to GetSyncView through the
            // sub-monitor.
            monitor.BeginWork(TcUiResources.PortProgressMessage_OpeningPortEditor, 10);
            try
            {
                if (input == null)
                {
                    return null;
                }
                return TcFilesystemAPI.FilesystemClient.DefaultInstance.GetSyncView(input.CopyFileArea, new TcFoundationOperation.SubProgressMonitor(monitor, 8));
            }
            finally
            {
                // Runs on every exit, including a null input or an exception from GetSyncView.
                monitor.Done();
            }
        }
        #endregion

        #region SyncViewDTO Notifications on Change

        #region Un-Register Events 
        public void UnregisterEvents()
        {
            // Must be called for the tab to stop receiving sync-view events.
            TcSEM.DefaultInstance.SyncViewEvent -= OnSyncViewEvent;
        }
        #endregion

        #region PortCache Listeners
        /// <summary>
        /// Delegate types used to queue refreshes through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void Refresh();
        private delegate void RefreshOnSyncViewEvent(PortEditorDataProvider dataProvider, TcFilesystemRest.SyncViewDTO syncViewDto);

        /// <summary>
        /// Traces each event with the current tick count. A reload is queued only when a provider
        /// has been set, and it refreshes both sections.
        /// </summary>
        public void PortCacheUpdated(object o, EventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Error, "Received event to update current port: " + DateTime.Now.Ticks);
            if (EditorDataProvider != null)
            {
                Refresh rfsh = new Refresh(RefreshSections);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, rfsh);
            }
        }
        #endregion

        #endregion
    }
}
