/*
 * Turns clicks on change set commands in the web browser's context menu into command handlers. The
 * singleton subscribes once to the mediator's menu clicked event. Each click that
 * VisualStudioPendingChangesCommands owns on change set links is parsed into change set wrappers,
 * mapped by command name to a handler, and queued on the dispatcher. For comment edits, the
 * wrappers are first refreshed from the server by a blocking fetch, so the handler starts from the
 * current comment.
 */
namespace com.ibm.team.filesystem.ui.handlers.web
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Diag = System.Diagnostics;
  using Win = System.Windows;
  using com.ibm.team.RTC.NET.diagnostic;
  using PMWI = com.ibm.team.process.ui.events;
  using com.ibm.team.scm.common.wrappers;
  using com.ibm.team.filesystem.ui.resources;
  using com.ibm.team.filesystem.client.rest.parameters;
  using com.ibm.team.filesystem.rest.client.sync;
  using com.ibm.team.foundation.core.operationrunner;
  using com.ibm.team.foundation.ui.operationrunner;
  using com.ibm.team.foundation.ui.handlers;
  using com.ibm.team.foundation.core.wrappers;
  using System.Windows.Threading;

  /// <summary>
  /// Singleton
  /// Listens to menu selection of changeSets menu provided by VisualStudioPendingChangesCommands    
  /// </summary>
  public class PendingChangesCommandOnWebLinkListener
  {
    /// <summary>
    /// Guards lazy creation in DefaultInstance, so concurrent first calls create and subscribe just
    /// one instance.
    /// </summary>
    private static readonly Object lockInstance = new Object();

    // Singleton
    private static PendingChangesCommandOnWebLinkListener instance;
    public static PendingChangesCommandOnWebLinkListener DefaultInstance
    {
      get
      {
        lock (lockInstance)
        {

          if (instance == null)
          {
            instance = new PendingChangesCommandOnWebLinkListener();
          }
        }
        return instance;
      }
    }

    private PendingChangesCommandOnWebLinkListener()
    {
      // Runs once, since the private constructor is only reached from DefaultInstance.
      PMWI.WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent +=
        new EventHandler<PMWI.WebBrowserMenuClickedEventArgs>(OnMenuItemClicked);
    }

    /// <summary>
    /// Ping dispatcher..
    /// </summary>
    private delegate void ExecuteCommand();

    // Menu request
    private void OnMenuItemClicked(Object sender, PMWI.WebBrowserMenuClickedEventArgs args)
    {
      // Clicks from other owners or on other link types fall through untouched.
      if (args.OwnerType != null && args.OwnerType == typeof(VisualStudioPendingChangesCommands) &&
        "com.ibm.team.scm.ChangeSet".Equals(args.LinkType))
      {
        // Root menu only needs a list of candidates.
        List<ChangeSetWrapper> candidate = new List<ChangeSetWrapper>(args.Links.Length);

        foreach (string link in args.Links)
        {
          string changeSetID, workspaceID;
          WebMenuUtil.GetParametersFromURL(link, out changeSetID, out workspaceID);
          // Links without a change set ID are skipped; if none remain, no handler runs.
          if (changeSetID != null)
          {
            ChangeSetWrapper changeSet = new ChangeSetWrapper(args.RepoUrl,
                                            null, null, "", changeSetID, "", null, "", "", null,
                                            WrapperContext.WORKSPACE_STREAM_CHANGESET_INSPECTOR,
                                            null);
            candidate.Add(changeSet);
          }
        }
        // start popup menu.. Later!
        if (candidate.Count > 0)
        {
          CommandHandler handler = null;
          // An unknown command name leaves handler null, and nothing is executed.
          switch (args.CommandName)
          {
            case "Accept":
              handler = new ContentAcceptHandler(args.DependencyObject, candidate);
              break;
            case "ReverseChangeSets":
              handler = new ReverseChangeSetHandler(args.DependencyObject, args.RepoUrl, candidate.ToArray());
              break;
            case "EditChangeSetComment":
              // Runs before the handler is built and rewrites candidate in place, so the handler
              // receives wrappers carrying the fetched comments.
              UpdateChangeSetComment(candidate, args.RepoUrl, args.Dispatcher);
              handler = new EditChangeSetCommentHandler(args.DependencyObject, args.RepoUrl, candidate);
              break;
            case "Command_CopyURL":
              // Only the first change set's URL is copied when several links were clicked.
              handler = new CopyUrlTextChangeSetCommandHandler(null, candidate[0]);
              break;
          }

          if (handler != null)
          {
            ExecuteCommand execute = delegate
            {
              try
              {
                handler.ExecuteCommandExplicitly(this);
                // Only a successful comment edit asks the event source to refresh and marks the
                // event handled.
                if (handler is EditChangeSetCommentHandler)
                {
                  args.forceRefresh = true;
                  args.Handled = true;
                }
              }
              catch(Exception ex)
              {
                // Failures are traced and swallowed, so the dispatcher callback does not throw.
                RTCTrace.Msg(Diag.TraceLevel.Info, "PendingChangesCommandOnWebLinkListener: Can not execute handler explicitly. " + ex);
              }
            };
            // Falls back to the current thread's dispatcher when the event carries none; Send is
            // the highest dispatcher priority, so the command runs ahead of other queued work.
            Dispatcher dispatcher = args.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.BeginInvoke(DispatcherPriority.Send, execute);
          }
        }
      }
    }

    private void UpdateChangeSetComment(List<ChangeSetWrapper> wrappers, string repoUrl,
      System.Windows.Threading.Dispatcher dispatcher)
    {
      // Keyed by change set ID; Dictionary.Add throws ArgumentException if the same change set
      // appears twice among the wrappers.
      Dictionary<string,ChangeSetWrapper> idToWrapperMapping= new Dictionary<string,ChangeSetWrapper>(wrappers.Count);
      // Create mapping
      foreach (ChangeSetWrapper wrapper in wrappers)
      {
        idToWrapperMapping.Add(wrapper.ChangeSetId, wrapper);
      }

      // Get Wrappers from backend to get up-to-date comment
      var pars = new ParmsGetChangeSets();
      pars.changeSetItemIds = Enumerable.ToArray(idToWrapperMapping.Keys);
      pars.repositoryUrl = repoUrl;
      // Only the comment is needed, so linked items, changes, folders, unchanged files and OSLC
      // links are all left out of the fetch.
      pars.includeLinked = false;
      pars.settings = new ParmsResolveChangeSet()
      {
        includeChanges = false,
        includeFoldersInChangeLists = false,
        includeOslcLinks = false,
        includeUnchangedFiles = false
      };

      var viewer = new VsStatusbarProgressViewer(dispatcher,
                                                 FilesystemUIResources.FetchingChangeSets);

      OperationRunner<ParmsGetChangeSets,
                      ChangeSetSyncDTO[]> runner = new OperationRunner<ParmsGetChangeSets, ChangeSetSyncDTO[]>(viewer);
      // Blocking, so the wrappers list is rewritten before this method returns and the caller
      // builds its handler.
      runner.IsBlocking = true;
      runner.Run(delegate(ParmsGetChangeSets input, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
          // Ten units of work are declared, eight of which are handed to the client call through
          // the sub-monitor.
          monitor.BeginWork(FilesystemUIResources.FetchingChangeSets, 10);
          try
          {
            return com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetChangeSetDTOs(pars,
              new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 8));                              
          }
          finally
          {
            monitor.Done();
          }
        }, pars,
         delegate(ParmsGetChangeSets input,
           ChangeSetSyncDTO[] result, bool isCancelled, Exception error)
         {
           // On error the exception is reported, and the wrappers list is left as it was parsed.
           if (error != null)
           {
             // handler exception
             com.ibm.team.foundation.ui.ExceptionHandler.HandleException(null, FilesystemUIResources.ChangeSets, error);
             return;
           }

           // Set comment..!
           foreach (ChangeSetSyncDTO dto in result)
           {
             if (idToWrapperMapping.ContainsKey(dto.ChangeSetItemId))
             {
               // Wrappers are replaced rather than changed. For example, fetching A and B where
               // the server returns only A leaves B's original wrapper with its empty comment.
               ChangeSetWrapper wrapper = new ChangeSetWrapper(repoUrl, null, null, "",
                  dto.ChangeSetItemId, dto.ChangeSetComment, null, "", "", null, WrapperContext.WORKSPACE_STREAM_CHANGESET_INSPECTOR,
                  null);
               idToWrapperMapping[dto.ChangeSetItemId] = wrapper;
             }
           }
           // The list is refilled from the dictionary, so its order follows dictionary
           // enumeration.
           wrappers.Clear();
           foreach (ChangeSetWrapper wrapper in idToWrapperMapping.Values)
           {
             wrappers.Add(wrapper);
           }
           
         });
    }    
  }
}
