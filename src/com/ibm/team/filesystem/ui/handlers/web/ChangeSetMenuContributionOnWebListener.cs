namespace com.ibm.team.filesystem.ui.handlers.web
{
  using System;
  using System.Collections.Generic;
  using PMWI = com.ibm.team.process.ui.events;
  using com.ibm.team.foundation.core.wrappers;
  using SCMWI = com.ibm.team.scm.common.wrappers;
  using com.ibm.team.foundation.ui.registry;
  using System.Windows.Threading;

  /// <summary>
  /// Singleton
  /// Listens to menu request on web links in Change Sets viewer 
  /// and contributes to the context menu for supported link types
  /// </summary>
  public class ChangeSetMenuContributionOnWebListener
  {
    private static readonly Object lockInstance = new Object();

    private static ChangeSetMenuContributionOnWebListener instance;
    public static ChangeSetMenuContributionOnWebListener DefaultInstance
    {
      get
      {
        // The lock keeps two threads from each building an instance, which would subscribe the
        // menu handler twice.
        lock (lockInstance)
        {
          if (instance == null)
          {
            instance = new ChangeSetMenuContributionOnWebListener();
          }
        }
        return instance;
      }
    }

    private ChangeSetMenuContributionOnWebListener()
    {
      // Subscribing here means the handler is live from first access, before any domain-added
      // event arrives.
      PMWI.WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent +=
        new EventHandler<PMWI.WebBrowserMenuRequestEventArgs>(OnContextMenuRequest);

      // indicators in WebBrowser
      PMWI.WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = true;                                                     

      // onDomainAdded/onDomainRemoved listeners
      com.ibm.team.repository.common.events.DomainUpdateEventMediator.DefaultInstance.DomainAdded +=
        new EventHandler<com.ibm.team.repository.common.events.DomainUpdateEventArgs>(OnDomainAdded);

      com.ibm.team.repository.common.events.DomainUpdateEventMediator.DefaultInstance.DomainRemoved +=
        new EventHandler<com.ibm.team.repository.common.events.DomainUpdateEventArgs>(OnDomainRemoved);
                    
    }

    // Menu request
    private void OnContextMenuRequest(Object sender, PMWI.WebBrowserMenuRequestEventArgs e)
    {
      // Only change-set links with a known repository get menu entries; other link types are left
      // for other contributors.
      if (e.RepoUrl != null && e.LinkType != null && 
        "com.ibm.team.scm.ChangeSet".Equals(e.LinkType))
      {

        // Root menu only needs a list of candidates.
        List<SCMWI.ChangeSetWrapper> changeSets = new List<SCMWI.ChangeSetWrapper>(e.Links.Length);

        foreach (string link in e.Links)
        {
          string changeSetID, workspaceID;
          WebMenuUtil.GetParametersFromURL(link, out changeSetID, out workspaceID);
          // Links with no change-set id are skipped; the workspace id may still be null and is
          // passed as is.
          if (changeSetID != null)
          {
            SCMWI.ChangeSetWrapper changeSet = new SCMWI.ChangeSetWrapper(e.RepoUrl,
                                            workspaceID, null, "", changeSetID, "", null, "", "", null,
                                            WrapperContext.WORKSPACE_STREAM_CHANGESET_INSPECTOR,
                                            new List<SCMWI.WorkItemDataInChangeset>());
            changeSet.ViewHint = WrapperViewContext.ADMIN_EDITOR;
            changeSets.Add(changeSet);
          }
        }

        // start popup menu.. Later!
        if (changeSets.Count > 0)
        {
          // Menu items are collected only when at least one link parsed, so an empty selection
          // never reaches the registry.
          Selection selection = Selection.Create(e.DependencyObject, changeSets);

          CollectMenu collectMenu = delegate
          {
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            registry.CollectContextMenuItemContributions(selection, e.ContributedMenu);
            e.Handled = true;
          };

          // Falls back to the current thread's dispatcher when the event carries none. Send
          // priority runs the collection ahead of other queued work.
          Dispatcher dispatcher = e.Dispatcher ?? Dispatcher.CurrentDispatcher;
          dispatcher.BeginInvoke(DispatcherPriority.Send, collectMenu);
        }
      }
    }

    // remove menu contribution if SCM domain is removed.
    // This destroys link to background thread, but for the sake
    // of multiple repositories per server (every repository might have
    // different domains) as well as multiple servers
    // the indicator stays on, regardless of to which services
    // we are logged in off the given moment.
    private void OnDomainRemoved(object sender, com.ibm.team.repository.common.events.DomainUpdateEventArgs e)
    {
      if ("SCM".Equals(e.domainName))
      {
        // Same lock as instance creation, so unsubscribe and the indicator change are not
        // interleaved with OnDomainAdded.
        lock (lockInstance)
        {
          PMWI.WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent -=
            new EventHandler<PMWI.WebBrowserMenuRequestEventArgs>(OnContextMenuRequest);

          // indicators in WebBrowser
          PMWI.WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = false;
        }
      }
    }

    private void OnDomainAdded(object sender, com.ibm.team.repository.common.events.DomainUpdateEventArgs e)
    {
      if ("SCM".Equals(e.domainName))
      {
        lock (lockInstance)
        {
          // just to make sure we don't add the same handler two times
          PMWI.WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent -=
            new EventHandler<PMWI.WebBrowserMenuRequestEventArgs>(OnContextMenuRequest);


          PMWI.WebBrowserEventMediator.DefaultInstance.WebBrowserMenuRequestEvent +=
            new EventHandler<PMWI.WebBrowserMenuRequestEventArgs>(OnContextMenuRequest);

          // indicators in WebBrowser
          PMWI.WebBrowserEventMediator.DefaultInstance.HasContributorForChangeSetMenu = true;
        }
      }
    }

    /// <summary>
    /// Ping dispatcher..
    /// </summary>
    private delegate void CollectMenu();
  }
}
