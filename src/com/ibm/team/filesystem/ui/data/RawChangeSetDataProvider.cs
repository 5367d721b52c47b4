/*
 * Fetches change explorer data from a repository for one input UUID: components, per-component
 * structural changes, change sets, baselines and component names. Each fetch opens a 110-unit
 * progress task, spends 10 units getting a filesystem client through ChangeSetExplorerUtil and 100
 * on the request, then closes the monitor in a finally block. Structural changes, changed
 * components and baseline names are kept in dictionaries keyed by component ID. DisposeData nulls
 * those dictionaries and the input UUID. Constructor arguments fix the repository URL, open mode,
 * container, workspace and context IDs, and compare mode narrows components through
 * ShouldIncludeComponent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;

using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;

using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;

using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.data
{
  /// <summary>
  /// Stores information regarding changesets and provides information from repository.
  /// Helps access information in a repository through services.
  /// </summary>
  public class RawChangeSetDataProvider
  {
    private String inputUUID;

    private CESyncDTO components;

    public string RepositoryURL { get; private set;}
    
    public ChangeSetConfigInput.OpenMode OpenMode { get; private set;}

    public string OnlyInGroupNameA { get; private set;}
    public string OnlyInGroupNameB { get; private set;}

    public string WorkspaceAItemId { get; private set;}
    public string WorkspaceBItemId { get; private set;}
    public string ContainerAItemId { get; private set;}
    public string ContainerBItemId { get; private set;}
    public string ContainerAItemType { get; private set;}
    public string ContainerBItemType { get; private set; }
    /// <summary>
    /// Set in the constructor, and filled lazily from ContextID by GetWorkspaceStreamContext when
    /// still empty.
    /// </summary>
    private string WorkspaceStreamContextID { get; set; }

    public bool HasUnresolvedPaths { get; set; }

    public string ContextID { get; set; }
    public string ContextIDType { get; set; }

    public string CurrentWorkingCFA { get; private set; }

    //This is used when changes view is compare type.
    private readonly String compareComponentID;
    
    private bool isIncoming;

    private bool showCheck;

    private IDictionary<String, ChangeSetSyncDTO> structuralChanges;

    private IDictionary<String, CEComponentSyncDTO> componentChanges;

    /// <summary>
    /// Pairs a baseline's numeric Id with its name; GetBaselineIdName stores these keyed by the
    /// baseline's item ID string.
    /// </summary>
    public class BaselineIdName
    {
      public int baselineId { get;private set; }
      public string baselineName { get; private set; }

      public BaselineIdName(int id, string name)
      {
        baselineId = id;
        baselineName = name;
      }
    };

    /// <summary>
    /// Outer key is a component ID, inner key a baseline item ID; a component whose fetch returned
    /// no baselines maps to null.
    /// </summary>
    private IDictionary<String, IDictionary<String,BaselineIdName>> componentBaselines;

    public RawChangeSetDataProvider(String compareComponentID, String inputUUID, string repositoryURL, bool isIncoming,
      ChangeSetConfigInput.OpenMode openMode, string containerAItemId, string containerAItemType, string containerBItemId, string containerBItemType,
      string workspaceAItemId, string workspaceBItemId, string onlyInGroupNameA, string onlyInGroupNameB, string contextID, string contextIDType, string workspaceStreamContextID)
    {
      // Read once here, so later changes are not seen by this instance.
      CurrentWorkingCFA = Util.GetCFA(null, true);

      this.compareComponentID = compareComponentID;

      this.inputUUID = inputUUID;

      this.isIncoming = isIncoming;
      
      components = null;
      structuralChanges = new Dictionary<String, ChangeSetSyncDTO>();
      componentChanges = new Dictionary<String, CEComponentSyncDTO>();
      componentBaselines = new Dictionary<String, IDictionary<String, BaselineIdName>>();

      RepositoryURL = repositoryURL;

      OpenMode = openMode;
      ContainerAItemId = containerAItemId;
      ContainerBItemId = containerBItemId;
      ContainerAItemType = containerAItemType;
      ContainerBItemType = containerBItemType;
      WorkspaceAItemId = workspaceAItemId;
      WorkspaceBItemId = workspaceBItemId;

      OnlyInGroupNameA = onlyInGroupNameA;
      OnlyInGroupNameB = onlyInGroupNameB;

      ContextID = contextID;
      // A type with no context ID is dropped, so ContextIDType is null whenever ContextID is null
      // or empty.
      ContextIDType = !string.IsNullOrEmpty(ContextID) ? contextIDType : null;
      WorkspaceStreamContextID = workspaceStreamContextID;

      HasUnresolvedPaths = false;
    }

    /// <summary>
    /// Same as the full constructor with all four container ID and type arguments left null.
    /// </summary>
    public RawChangeSetDataProvider(String compareComponentID, String inputUUID, string repositoryURL, bool isIncoming,
  ChangeSetConfigInput.OpenMode openMode, string workspaceAItemId, string workspaceBItemId, string onlyInGroupNameA, string onlyInGroupNameB, string contextID, string contextIDType, string workspaceStreamContextID)
      : this(compareComponentID, inputUUID, repositoryURL, isIncoming, openMode, null, null, null, null, workspaceAItemId, workspaceBItemId,
      onlyInGroupNameA, onlyInGroupNameB, contextID, contextIDType, workspaceStreamContextID)
    {
    }


    /// <summary>
    /// Reading this property can set WorkspaceStreamContextID as a side effect, because it calls
    /// GetWorkspaceStreamContext first.
    /// </summary>
    public bool HasWorksapceStreamContext
    {
      get
      {
        GetWorkspaceStreamContext();
        return !String.IsNullOrEmpty(WorkspaceStreamContextID);
      }
    }
    public string GetWorkspaceStreamContext()
    {
      // Only fills in when nothing is set yet and the context type is "workspace" in any letter
      // case, e.g. ContextIDType "Workspace" with ContextID "x" yields "x"; once set, it is not
      // replaced.
      if (String.IsNullOrEmpty(WorkspaceStreamContextID) && "workspace".Equals(ContextIDType, StringComparison.OrdinalIgnoreCase))
      {
        WorkspaceStreamContextID = ContextID;
      }
      return WorkspaceStreamContextID;
    }
    /// <summary>
    /// Any exception during the lookup is caught and traced as a warning, so the caller gets
    /// whatever names were gathered, possibly an empty map, never an exception.
    /// </summary>
    public IDictionary<string,string> GetComponentNames(IProgressMonitor monitor,string[] compItemIds, bool skipInaccessibleComponents, bool skipComponentsNotFound)
    {
      IDictionary<String, String> namesById = new Dictionary<String, String>(1);
      try
      {
        monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingComponents, 110);

        ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.RepositoryURL);

        if (teamRepository == null)
        {
          // An unknown repository URL ends up in the catch below, giving an empty result.
          throw new UnknownRepositoryException(this.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
        }

        monitor.Worked(10);

        ScmComponent2List namesScm = ScmClient.DefaultInstance.GetComponentsByIds(teamRepository, compItemIds,
          skipInaccessibleComponents, skipComponentsNotFound, new SubProgressMonitor(monitor,100));
        if (namesScm != null && namesScm.Components != null)
        {
          foreach (ScmComponent2 c in namesScm.Components)
          {
            // Indexer assignment, so a repeated item ID keeps the last name instead of throwing.
            namesById[c.ItemId] = c.Name;
          }
        }

        monitor.Worked(100);
      }
      catch (Exception)
      {
        RTCTrace.Msg(TraceLevel.Warning, "Error fetching components, components names will not be displayed in CE");
      }
      finally
      {
        monitor.Done();
      }
      return namesById;
    }

    /// <summary>
    /// After this the fetch methods that cache into the dictionaries, and GetBaselineIdName, cannot
    /// be used, since those dictionaries are null.
    /// </summary>
    public void DisposeData()
    {
      inputUUID = null;
      components = null;
      structuralChanges = null;
      componentChanges = null;
      componentBaselines = null;
    }


    public bool IsIncoming
    {
      get
      {
        return isIncoming;
      }
      set
      {
        isIncoming = value;
      }
    }

    public bool ShowCheck
    {
      get
      {
        return showCheck;
      }
      set
      {
        showCheck = value;
      }
    }
    public String InputUUID
    {
      get
      {
        return inputUUID;
      }
    }

    public String CompareComponentID
    {
      get
      {
        return compareComponentID;
      }
    }

    public bool ShouldIncludeComponent(String componentID)
    {
      // Outside Compare mode, or with no compare component set, every component passes; otherwise
      // only an exact, case-sensitive match passes, and a null componentID fails.
      if (OpenMode != ChangeSetConfigInput.OpenMode.Compare || String.IsNullOrEmpty(compareComponentID))
      {
        return true;
      }
      else
      {
        return compareComponentID.Equals(componentID);
      }
    }

    public CESyncDTO GetComponents(IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingComponents, 110);

      try
      {
        // The result is also stored in the components field before being returned.
        components = ChangeSetExplorerUtil.GetComponent(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), inputUUID, isIncoming, new SubProgressMonitor(monitor, 100));
        return components;

      }
      finally
      {
        monitor.Done();
      }
    }

    public ChangeSetSyncDTO GetStructuralChanges(String componentID, ParmsResolveChangeSet settings, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingChangeSets, 110);
      try
      {
        // Each call fetches again and overwrites any cached entry for the component, then the
        // return reads that entry back.
        structuralChanges[componentID] = ChangeSetExplorerUtil.GetStructuralChanges(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)),
          inputUUID, isIncoming, componentID, settings, new SubProgressMonitor(monitor, 100));
      }
      finally
      {
        monitor.Done();
      }
      return structuralChanges[componentID];
    }

    public CEComponentSyncDTO GetChangedComponent(String componentID, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingChangeSets, 110);
      try
      {
        // Like GetStructuralChanges, this always fetches and replaces the cached entry.
        componentChanges[componentID] = ChangeSetExplorerUtil.GetChangedComponent(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)),
          inputUUID, isIncoming, componentID, new SubProgressMonitor(monitor, 100));
      }
      finally
      {
        monitor.Done();
      }
      return componentChanges[componentID];
    }

    public ChangeSetSyncDTO GetChangeSet(String changesetID, String contextID, string contextType, bool includeChanges, IProgressMonitor monitor)
    {
      // Delegates with sub-component IDs off and the sub-component info file not skipped.
      return GetChangeSet(changesetID,contextID,contextType,includeChanges,false,false,monitor);
    }

    public ChangeSetSyncDTO GetChangeSet(String changesetID, String contextID, string contextType, bool includeChanges,
                                         bool includeSubComponentIds, bool skipSubcomponentInfoFile, IProgressMonitor monitor)
    {
      // Wraps the one ID in an array and passes includeLinked as false.
      ChangeSetSyncDTO[] dtos = GetChangeSets(new string[] { changesetID }, contextID, contextType, includeChanges, false, includeSubComponentIds, skipSubcomponentInfoFile, monitor);

      // A null array gives null; otherwise only the first element is returned.
      if (dtos == null)
      {
        return null;
      }      
      return dtos[0];
    }
    public ChangeSetSyncDTO[] GetChangeSets(String[] changesetIDs, String contextID, string contextType, bool includeChanges, IProgressMonitor monitor)
    {
      // Delegates with includeLinked, includeSubComponentIds and skipSubcomponentInfoFile all
      // false.
      return GetChangeSets(changesetIDs, contextID, contextType, includeChanges, false, false, false, monitor);
    }
    public ChangeSetSyncDTO[] GetChangeSets(String[] changesetIDs, String contextID, string contextType, bool includeChanges, bool includeLinked, IProgressMonitor monitor)
    {
      return GetChangeSets(changesetIDs, contextID, contextType, includeChanges, includeLinked, false, false, monitor);
    }
    public ChangeSetSyncDTO[] GetChangeSets(String[] changesetIDs, String contextID, string contextType, bool includeChanges, bool includeLinked, bool includeSubComponentIds,
                                            bool skipSubcomponentInfoFile, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingChangeSets, 110);
      
      List<ChangeSetSyncDTO> list = new List<ChangeSetSyncDTO>();

      int totalWork = 50;
      // The IDs are split by Util.GetSmallLists using 50, and one request goes out per sublist,
      // with results appended in sublist order.
      List<List<string>> bucket = Util.GetSmallLists(new List<string>(changesetIDs), totalWork);

      try
      {
        IFilesystemRestClient filesystemClient = ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10));
        // Math.Max keeps an empty bucket list from dividing by zero; with 3 sublists each gets 50
        // / 3 = 16 units by integer division.
        int workPer = totalWork / Math.Max(bucket.Count,1);
        
        foreach (var sublist in bucket)
        {
        
        ParmsGetChangeSets parms = new ParmsGetChangeSets()
            {
              changeSetItemIds = sublist.ToArray(),
              repositoryUrl = this.RepositoryURL,
              settings = new ParmsResolveChangeSet() 
              {
                context = null,
                includeChanges = includeChanges,
                includeFoldersInChangeLists = false,
                includeSubComponentIds = includeSubComponentIds,
                skipSubcomponentInfoFile = skipSubcomponentInfoFile
              },
              includeLinked = includeLinked
            };
        // A context is attached only when contextID is non-null, and it uses this provider's
        // repository URL; a null contextID leaves the context null.
        if (contextID != null)
        {
          parms.settings.context = new ParmsContext()
          {
            repositoryUrl = this.RepositoryURL,
            itemId = contextID,
            type = contextType
          };
        }    

          list.AddRange(ChangeSetExplorerUtil.GetChangeSets(filesystemClient, parms, new SubProgressMonitor(monitor, workPer)));       
          monitor.Worked(workPer);
        }

        return list.ToArray();
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Unlike GetBaselineIdName this result is not cached; direction and input come from IsIncoming
    /// and InputUUID.
    /// </summary>
    public CEBaselineSyncDTO GetBaselines(String baselineID, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingBaselines, 110);
      try
      {
        ParmsGetBaselineChangesCE parms = new ParmsGetBaselineChangesCE()
        {
          baselineItemId = baselineID,
          incoming = this.IsIncoming,
          inputId = InputUUID
        };

        return ChangeSetExplorerUtil.GetBaselines(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), parms,
                     new SubProgressMonitor(monitor, 100));
      }
      finally
      {
        monitor.Done();
      }
    }

    public BaselineIdName GetBaselineIdName(String componentID, String baselineId, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.LoadingBaselines, 110);
      try
      {
        BaselineIdName bName = null;
        IDictionary<String,BaselineIdName> baselineDict = null;
        // A cached component answers from memory with no server call; a missing key or a stored
        // null both lead to a fetch.
        componentBaselines.TryGetValue(componentID, out baselineDict);
          if(baselineDict == null)
            {
              ParmsGetBaselines parms = new ParmsGetBaselines()
              {
                componentItemId = componentID,
                repositoryUrl = RepositoryURL
              };

              var dto = ChangeSetExplorerUtil.GetBaselines(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 10)), parms,
                  new SubProgressMonitor(monitor, 100));
              // When the response or its baseline list is null, bName stays null and null is
              // stored for the component, so the next call for it fetches again.
              if(dto != null && dto.BaselinesInRepository != null)
              {
                baselineDict = new Dictionary<String, BaselineIdName>();                
                foreach (var baseline in dto.BaselinesInRepository)
                {
                  // bName is reused as a loop variable here, so the lookup after the loop must
                  // overwrite it before it is returned.
                  bName = new BaselineIdName(baseline.Id, baseline.Name);
                  baselineDict[baseline.ItemId] = bName;
                }
                // TryGetValue sets bName to null when baselineId is not among the component's
                // baselines.
                baselineDict.TryGetValue(baselineId, out bName);                
              }              
               componentBaselines[componentID] = baselineDict; 
             }
          else
          {
              // A cached component with an unknown baselineId gives null without fetching again.
              baselineDict.TryGetValue(baselineId, out bName);
          }

        return bName;
      }
      finally
      {
        monitor.Done();
      }
    }
  }
}
