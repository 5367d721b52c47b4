using com.ibm.team.filesystem.ui.handlers.port;
using com.ibm.team.filesystem.ui.portui;
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui
{
  /// <summary>
  /// PortEditor data provider
  /// </summary>
  public class PortEditorDataProvider : INotifyPropertyChanged
  {
    //UI related
    private readonly WorkerThreadObservableCollection<PortDisplayItem> pendingPortsCollection = new WorkerThreadObservableCollection<PortDisplayItem>();
    /// <summary>
    /// Both panels start hidden. Each setter raises PropertyChanged under the property's own name,
    /// and bindings rely on that to show the panel.
    /// </summary>
    private Visibility hasDetailInfo = Visibility.Hidden;
    private Visibility hasOutputInfo = Visibility.Hidden;
    private String currentPortStatusInfo;
    private String portOutputStatusInfo;
    private String pendingPortStatusInfo;
    /// <summary>
    /// Every action flag starts false, so its buttons and menus stay disabled until the matching
    /// Update method has run against a non-null EditorInput.
    /// </summary>
    private bool canRemove = false;
    private bool canStart = false;
    private bool canAutoResolve = false;
    private bool canResolveWithProposed = false;
    private bool canMergeChange = false;
    private bool canMarkResolved = false;
    private bool canMarkUnresolved = false;
    private bool canUndo = false;
    private bool canAbandonPort = false;
    private bool canCompletePort = false;

    /// <summary>
    /// Editors input information needed to find the actual componentHandle.
    /// </summary>
    public PortEditorInput EditorInput { get; private set; }

    /// <summary>
    /// This leaves EditorInput null. Every Update method then reports false, and every action
    /// method returns without starting a handler.
    /// </summary>
    public PortEditorDataProvider() : this(null) { }

    public PortEditorDataProvider(PortEditorInput input)
    {
      EditorInput = input;
      CurrentPortDetailsCollection = new WorkerThreadObservableCollection<PCTreeItem>();
      // This stays None until StartPorting, AbandonCurrentPort or CompleteCurrentPort sets it. The
      // resolve, merge and remove actions never zenvonor.
      OperationContext = PortOperationContext.None;
    }

    /// <summary>
    /// Pending change control.
    /// </summary>
    public AbstractPendingChangesControl PcControl { get; set; }

    /// <summary>
    /// Pending change detail collection
    /// </summary>
    public WorkerThreadObservableCollection<PCTreeItem> CurrentPortDetailsCollection { get; private set; }

    /// <summary>
    /// Pending change detail collection
    /// </summary>
    public WorkerThreadObservableCollection<PortDisplayItem> PendingPortsCollection
    {
      // This is always the same readonly instance, so bindings can hold on to it.
      // NotifyPendingPortListChange makes them re-read it.
      get { return pendingPortsCollection; }
    }

    /// <summary>
    /// Determines if the current port area contains anything. 
    /// </summary>
    public Visibility HasDetailInfo
    {
      get
      {
        return this.hasDetailInfo;
      }
      set
      {

        this.hasDetailInfo = value;
        OnPropertyChanged("HasDetailInfo");
      }
    }

    /// <summary>
    /// Determines if the current port area contains anything. 
    /// </summary>
    public Visibility HasOutputInfo
    {
      get
      {
        return this.hasOutputInfo;
      }
      set
      {

        this.hasOutputInfo = value;
        OnPropertyChanged("HasOutputInfo");
      }
    }

    /// <summary>
    /// Information displayed to the user about the current port status (no longer existing, pending change)
    /// </summary>
    public String CurrentPortStatusInfo
    {
      get
      {
        return this.currentPortStatusInfo;
      }
      set
      {

        this.currentPortStatusInfo = value;
        OnPropertyChanged("CurrentPortStatusInfo");
      }
    }

    /// <summary>
    /// Information displayed to the user about the current port status (no longer existing, pending change)
    /// </summary>
    public String PortOutputStatusInfo
    {
      get
      {
        return this.portOutputStatusInfo;
      }
      set
      {

        this.portOutputStatusInfo = value;
        OnPropertyChanged("PortOutputStatusInfo");
      }
    }

    /// <summary>
    /// Information displayed to the user about the pending ports status (no longer existing, pending change)
    /// </summary>
    public String PendingPortStatusInfo
    {
      get
      {
        return this.pendingPortStatusInfo;
      }
      set
      {

        this.pendingPortStatusInfo = value;
        OnPropertyChanged("PendingPortStatusInfo");
      }
    }


    /// <summary>
    /// Determines can remove status (button and menu)
    /// </summary>
    public bool CanRemove
    {
      get
      {
        return this.canRemove;
      }
      set
      {
        this.canRemove = value;
        this.OnPropertyChanged("CanRemove");
      }
    }


    /// <summary>
    /// Determines can start status (button and menu)
    /// </summary>
    public bool CanStart
    {
      get
      {
        return this.canStart;
      }
      set
      {
        this.canStart = value;
        this.OnPropertyChanged("CanStart");
      }
    }


    /// <summary>
    /// Determines can auto resolve status (button and menu)
    /// </summary>
    public bool CanAutoResolve
    {
      get
      {
        return this.canAutoResolve;
      }
      set
      {
        this.canAutoResolve = value;
        this.OnPropertyChanged("CanAutoResolve");
      }
    }


    /// <summary>
    /// Determines can resolve with proposed status (button and menu)
    /// </summary>
    public bool CanResolveWithProposed
    {
      get
      {
        return this.canResolveWithProposed;
      }
      set
      {
        this.canResolveWithProposed = value;
        this.OnPropertyChanged("CanResolveWithProposed");
      }
    }


    /// <summary>
    /// Determines can merge change status (button and menu)
    /// </summary>
    public bool CanMergeChange
    {
      get
      {
        return this.canMergeChange;
      }
      set
      {
        this.canMergeChange = value;
        this.OnPropertyChanged("CanMergeChange");
      }
    }


    /// <summary>
    /// Determines can mark change as resolved status (button and menu)
    /// </summary>
    public bool CanMarkResolved
    {
      get
      {
        return this.canMarkResolved;
      }
      set
      {
        this.canMarkResolved = value;
        this.OnPropertyChanged("CanMarkResolved");
      }
    }


    /// <summary>
    /// Determines can mark change as unresolved status (button and menu)
    /// </summary>
    public bool CanMarkUnresolved
    {
      get
      {
        return this.canMarkUnresolved;
      }
      set
      {
        this.canMarkUnresolved = value;
        this.OnPropertyChanged("CanMarkUnresolved");
      }
    }

    /// <summary>
    /// Determines can undo status (button and menu)
    /// </summary>
    public bool CanUndo
    {
      get
      {
        return this.canUndo;
      }
      set
      {
        this.canUndo = value;
        this.OnPropertyChanged("CanUndo");
      }
    }

    /// <summary>
    /// Determines can abandon status (button and menu)
    /// </summary>
    public bool CanAbandonPort
    {
      get
      {
        return this.canAbandonPort;
      }
      set
      {
        this.canAbandonPort = value;
        this.OnPropertyChanged("CanAbandonPort");
      }
    }

    /// <summary>
    /// Determines can complete port status (button and menu)
    /// </summary>
    public bool CanCompletePort
    {
      get
      {
        return this.canCompletePort;
      }
      set
      {
        this.canCompletePort = value;
        this.OnPropertyChanged("CanCompletePort");
      }
    }

    /// <summary>
    /// Starts true, so the link is created unless the user turns it off.
    /// </summary>
    private bool createLink = true;

    /// <summary>
    /// If true, the link to the workspace is created on the target flow. If false, the current workspace is changed to the target flow.
    /// </summary>
    public bool CreateLink
    {
      get
      {
        return this.createLink;
      }
      set
      {
        createLink = value;
        this.OnPropertyChanged("CreateLink");
      }
    }

    /// <summary>
    /// Determines the can operation status for removing pending ports
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateCanRemoveProperty(List<PortWrapper> selection)
    {
      // Without EditorInput there is no repository, workspace or component to validate against, so
      // the flag is forced false and the validator is not called. Every Update method below
      // follows this pattern. A null selection is passed to the validator unchanged.
      if (EditorInput != null)
      {
        this.CanRemove = RemovePendingPortsHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanRemove = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for starting a port
    /// </summary>
    public void UpdateCanStartProperty()
    {
      if (EditorInput != null)
      {
        this.CanStart = StartPortOperationHandler.ValidateSelection(EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanStart = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for auto resolve
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateAutoResolveProperty(List<PCTreeItem> selection)
    {
      if (EditorInput != null)
      {
        this.CanAutoResolve = AutoResolveChangeHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanAutoResolve = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for resolve with proposed
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateResolveWithProposedProperty(List<PCTreeItem> selection)
    {
      if (EditorInput != null)
      {
        this.CanResolveWithProposed = ResolveWithProposedActionHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanResolveWithProposed = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for merge change
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateMergeChangeProperty(List<PCTreeItem> selection)
    {
      if (EditorInput != null)
      {
        this.CanMergeChange = MergeChangeHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanMergeChange = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for mark as resolved
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateMarkAsResolvedProperty(List<PCTreeItem> selection)
    {
      if (EditorInput != null)
      {
        this.CanMarkResolved = MarkChangeAsResolvedHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanMarkResolved = false;
      }
    }

    /// <summary>
    /// Determines the can operation status for mark as unresolved
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateMarkAsUnresolvedProperty(List<PCTreeItem> selection)
    {
      if (EditorInput != null)
      {
        this.CanMarkUnresolved = MarkChangeAsUnresolvedHandler.ValidateSelection(selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanMarkUnresolved = false;
      }
    }

    /// <summary>
    /// Determine the status for undo
    /// </summary>
    /// <param name="selection">can be null if there is no selection</param>
    public void UpdateUndoProperty(List<PCTreeItem> selection)
    {
      // not implemented 
      CanUndo = false;
    }

    /// <summary>
    /// Determine the status to complete the port
    /// </summary>
    public void UpdateCompletePortProperty(ChangeSetSyncDTO targetChangeSet)
    {
      if (EditorInput != null)
      {
        // targetChangeSet is passed to the validator as given, and this method does not check it
        // for null.
        this.CanCompletePort = CompleteCurrentPortHandler.ValidateOperation(EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId, targetChangeSet);
      }
      else
      {
        this.CanCompletePort = false;
      }

    }

    /// <summary>
    /// Determine the status to abandon the port
    /// </summary>
    public void UpdateAbandonPortProperty()
    {
      if (EditorInput != null)
      {
        this.CanAbandonPort = AbandonCurrentPortHandler.ValidateOperation(EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      }
      else
      {
        this.CanAbandonPort = false;
      }
    }

    public void RemovePorts(DependencyObject parent, List<PortWrapper> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      // Each call builds a new handler and a new RoutedUICommand, then runs the handler directly
      // with this provider as the parameter instead of routing the command. The action methods
      // below follow the same pattern, and with no EditorInput nothing runs.
      RemovePendingPortsHandler handler = new RemovePendingPortsHandler(parent, new System.Windows.Input.RoutedUICommand(), selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler) handler).ExecuteCommandExplicitly(this);
    }

    public void AutoResolve(DependencyObject parent, List<PCTreeItem> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      AutoResolveChangeHandler handler = new AutoResolveChangeHandler(parent, new System.Windows.Input.RoutedUICommand(),
          selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void MergeChange(DependencyObject parent, List<PCTreeItem> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      MergeChangeHandler handler = new MergeChangeHandler(parent, new System.Windows.Input.RoutedUICommand(),
          selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void ResolveWithProposed(DependencyObject parent, List<PCTreeItem> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      ResolveWithProposedActionHandler handler = new ResolveWithProposedActionHandler(parent, new System.Windows.Input.RoutedUICommand(),
          selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void MarkAsResolved(DependencyObject parent, List<PCTreeItem> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      MarkChangeAsResolvedHandler handler = new MarkChangeAsResolvedHandler(parent, new System.Windows.Input.RoutedUICommand(),
          selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void MarkAsUnresolved(DependencyObject parent, List<PCTreeItem> selection)
    {
      if (EditorInput == null)
      {
        return;
      }
      MarkChangeAsUnresolvedHandler handler = new MarkChangeAsUnresolvedHandler(parent, new System.Windows.Input.RoutedUICommand(),
          selection, EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void StartPorting(DependencyObject parent)
    {
      if (EditorInput == null)
      {
        return;
      }
      // The operation context wraps the same EditorInput that supplies the ids passed to the
      // handler.
      MergeEditorOperationContext operationContext = new com.ibm.team.filesystem.ui.handlers.port.MergeEditorOperationContext(EditorInput);
      StartPortOperationHandler handler = new StartPortOperationHandler(parent, operationContext, new System.Windows.Input.RoutedUICommand(), EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      // This is set before executing, so code that reads OperationContext while the command runs
      // already sees StartPort. AbandonCurrentPort and CompleteCurrentPort use the same order.
      OperationContext = PortOperationContext.StartPort;
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void AbandonCurrentPort(DependencyObject parent)
    {
      if (EditorInput == null)
      {
        return;
      }
      AbandonCurrentPortHandler handler = new AbandonCurrentPortHandler(parent, new System.Windows.Input.RoutedUICommand(), EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId);
      OperationContext = PortOperationContext.AbandonPort;
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    public void CompleteCurrentPort(DependencyObject parent, ChangeSetSyncDTO targetChangeSet, bool createLink)
    {
      if (EditorInput == null)
      {
        return;
      }

      // The createLink argument is what reaches the handler. The CreateLink property is not read
      // here, so callers must pass the value explicitly.
      CompleteCurrentPortHandler handler = new CompleteCurrentPortHandler(parent, new System.Windows.Input.RoutedUICommand(), EditorInput.RepositoryUrl, EditorInput.WorkspaceId, EditorInput.ComponentId, createLink, targetChangeSet);
      OperationContext = PortOperationContext.CompletePort;
      ((CommandHandler)handler).ExecuteCommandExplicitly(this);
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// INotifyPropertyChanged members.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Create the OnPropertyChanged method to raise the event
    /// </summary>
    /// <param name="propertyName">property name</param>
    protected void OnPropertyChanged(string propertyName)
    {
      // The event is raised only when someone has subscribed. With no listener, a property change
      // is just a field write.
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion

    /// <summary>
    /// Gets the context of the last operation.
    /// </summary>
    public PortOperationContext OperationContext { get; set; }
    /// <summary>
    /// Starts true, so FilterMenuIcon initially returns the checked icon.
    /// </summary>
    private bool showResolvedChanges = true;

    public bool ShowResolvedChanges
    {
      get
      {
        return this.showResolvedChanges;
      }
      set
      {

        this.showResolvedChanges = value;
        // FilterMenuIcon is computed from this flag and has no setter of its own, so its change
        // must be raised here or the menu checkmark goes stale. FilterButtonIcon is raised
        // alongside it.
        OnPropertyChanged("ShowResolvedChanges");
        OnPropertyChanged("FilterMenuIcon");
        OnPropertyChanged("FilterButtonIcon");
      }
    }

    public ImageSource FilterMenuIcon
    {
      get
      {
        // A null source shows no checkmark while resolved changes are hidden.
        if (!ShowResolvedChanges)
        {
          return null;
        }
        // Each get builds a new BitmapImage from the pack URI.
        return FilesystemImageCollection.GetImageSource(FilesystemImageCollection.CHECKED_ICON);
      }
    }

    public ImageSource FilterButtonIcon
    {
      get
      {
        return FilesystemImageCollection.GetImageSource(FilesystemImageCollection.FILTER_BUTTON_ENABLED);
      }
    }

    /// <summary>
    /// Notify UI of changed collection.
    /// </summary>
    public void NotifyCurrentPortDetailChange()
    {
      // The collection instance does not change, so this raises a change for the property itself
      // to make bindings re-read it.
      OnPropertyChanged("CurrentPortDetailsCollection");
    }

    /// <summary>
    /// Notify UI of changed pending port collection.
    /// </summary>
    public void NotifyPendingPortListChange()
    {
      OnPropertyChanged("PendingPortsCollection");
    }
  }
}
