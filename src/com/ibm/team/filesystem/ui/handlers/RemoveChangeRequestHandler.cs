/*
 * Removes links between change sets and change requests. When the command runs, a blocking
 * progress runner fetches the selected change sets, with their OSLC links, from the repository's
 * REST service. Its callback then shows a checked list of the linked items, and if the user picks
 * any, it stores a RemoveChangeRequestOperation in the operation field for CreateOperation to
 * return. The background run is wrapped by RunSigningIn: on an OSLC login failure it copies the
 * repository session cookies into WinINet, shows a browser login on the UI dispatcher and retries
 * with OAuth tokens. The command is enabled only when every change set has the same non-empty
 * repository URL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
  public class RemoveChangeRequestHandler : OperationCommandHandler
  {
    #region Private data members...
    /// <summary>
    /// Dispatcher of the UI thread; RunSigningIn uses it to show the login browser while the
    /// operation runs in the background.
    /// </summary>
    private readonly Dispatcher dispatcher;
    private readonly ChangeSetWrapper[] csWrappers;
    /// <summary>
    /// Set by ProcessChangeRequestInfo and returned by CreateOperation. It stays null when the
    /// fetch is cancelled or fails, when no links exist, or when nothing is chosen.
    /// </summary>
    private AbstractOperation operation;
    #endregion

    #region RemoveChangeRequestHandler(parentControl, changeSet) constructor...
    public RemoveChangeRequestHandler(DependencyObject parentControl, 
        ChangeSetWrapper[] wrappers, ICommand command)
        : base(parentControl, command)
    {
      csWrappers = wrappers;
      // Taken from the parent control, so the login dialog runs on the thread that owns that
      // control.
      dispatcher = parentControl.Dispatcher;
      operation = null;
    }
    #endregion

    #region RemoveChangeRequestHandler(dispatcher, changeSet) constructor...
    /// <summary>
    /// For callers that have a dispatcher but no parent control; the base handler gets a null
    /// parent.
    /// </summary>
    public RemoveChangeRequestHandler(Dispatcher dispatcher,
        ChangeSetWrapper[] wrappers, ICommand command)
      : base(null, command)
    {
      csWrappers = wrappers;
      this.dispatcher = dispatcher;
      operation = null;
    }
    #endregion
    #region public override string ActionTitle...

    public override string ActionTitle
    {
      get
      {
        return FilesystemUILibraryResources.RemoveChangeRequestsCmd;
      }
    }
    #endregion
    #region protected override string ErrorMessage...
    protected override string ErrorMessage
    {
      get
      {
        return FilesystemUILibraryResources.RemoveChangeRequestFailed;
      }
    }
    #endregion

    protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
    {
      // With no change sets there is nothing to look up, so no operation is created.
      if (csWrappers == null || csWrappers.Length == 0)
      {
        return null;
      }

      var progressViewer = new ProgressMonitorDialog(/* parentControl= */ null,
          /* title= */ FilesystemUILibraryResources.RemoveChangeRequestsCmd);
      // The runner is blocking because CreateOperation returns the operation field right after
      // Run, and only the ProcessChangeRequestInfo callback sets that field.
      var runner = new OperationRunner<ChangeSetWrapper[], ScmChangeSetList>(progressViewer)
      {
        IsBlocking = true
      };
      runner.Run(GetChangeRequestInfo, csWrappers, ProcessChangeRequestInfo);
      return operation;
    }

    #region GetChangeRequestInfo...
    private ScmChangeSetList GetChangeRequestInfo(ChangeSetWrapper[] argument,
        IProgressMonitor monitor)
    {
      try
      {
        // Work is measured on a scale of 100: 10 after starting, 10 after resolving the REST
        // service, and the remaining 80 handed to the change set request.
        monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.GeneralProgressMessage, 
            /* progress scale */ 100);

        monitor.Worked(/* amount of work done */ 10);

        // All change sets are taken to share the first wrapper's repository, which
        // EvaluateCanExecute checks before the command can run.
        var repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(GetRepositoryURL(csWrappers));
        var service = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository)
                            .GetModeledRestServiceInterface<IScmRichClientRestService>();

        monitor.Worked(/* amount of work done */ 10);

        var changeSetIds = GetChangeSetIDs(csWrappers);

        // OSLC links are requested because they are the change request links offered for removal;
        // reasons are not needed.
        var parms = new ParmsGetChangeSets
        {
          changeSetItemIds = changeSetIds == null ? null : changeSetIds.ToArray(),
          includeOslcLinks = true,
          includeReasons = false
        };

        return service.postGetChangeSets(parms, new SubProgressMonitor(monitor, /* amount of work */ 80));
      }
      finally
      {
        // Done runs on both success and exception, so the monitor begun above is always finished.
        monitor.Done();
      }
    }
    #endregion

    #region ProcessChangeRequestInfo...
    private void ProcessChangeRequestInfo(ChangeSetWrapper[] argument, ScmChangeSetList result,
        bool iscanceled, Exception exception)
    {
      // A cancelled fetch leaves operation null, so CreateOperation returns no operation.
      if (iscanceled)
      {
        return;
      }

      if (exception != null)
      {
        ExceptionHandler.HandleException(FilesystemUILibraryResources.RemoveChangeRequestFailed,
            FilesystemUILibraryResources.GeneralFailedMessage, exception);
        return;
      }

      var oslcLinks = GetOslcLinks(result);
      // GetOslcLinks yields null for a missing result and an empty array when no change set has
      // links; both cases end with an information message.
      if (oslcLinks == null || oslcLinks.Length == 0)
      {
        MessageDialog.Info(null, /* title= */ FilesystemUILibraryResources.RemoveChangeRequestsCmd,
            /* message= */ FilesystemUILibraryResources.NoChangeRequestsMsg);
        return;
      }

      List<ScmOslcLink> oslcLinksToRemove;
      // The operation is built only when the user confirmed the dialog with at least one item
      // checked. It carries the whole fetched change set list and the repository of the first
      // wrapper.
      if (GetChangeRequestsToRemove(oslcLinks, out oslcLinksToRemove))
      {
        operation = new RemoveChangeRequestOperation
            (ParentControl, result, oslcLinksToRemove, GetRepositoryURL(argument),
            /* commandLabel= */ FilesystemUILibraryResources.RemoveChangeRequestsCmd);
      }
    }
    #endregion

    #region GetChangeRequestsToRemove...
    /// <summary>
    /// Shows one checked entry per distinct non-empty link comment and returns the links the user
    /// checked. It returns false when there are no links, when the dialog is not confirmed, or when
    /// nothing is checked. For example, two change sets linked to the same work item with the
    /// comment "Fix login" produce one entry, holding the first of the two links.
    /// </summary>
    private static bool GetChangeRequestsToRemove(ScmOslcLink[] oslcLinks,
        out List<ScmOslcLink> oslcLinksToRemove)
    {
      oslcLinksToRemove = new List<ScmOslcLink>();

      if (oslcLinks != null && oslcLinks.Length != 0)
      {
        var processedItems = new List<string>();
        var items = new List<OslcData>();

        foreach (var oslcLink in oslcLinks)
        {
          // A link is skipped when its comment is null or empty, or when processedItems already
          // holds it. The first link with a given comment is kept, and later ones are not offered.
          if (string.IsNullOrEmpty(oslcLink.TargetComment) ||
              processedItems.Contains(oslcLink.TargetComment))
          {
            continue;
          }

          // Support for unplanned work items is added for Defect 74802: [Prod][SCM][RRC] Remove Related Change
          // Request wizard does not work with unplanned work items The OslcLink.targetComment is now encoded
          // because this value is displayed in the UI and it holds custom summary, for example, if the custom
          // text for a work item is &lt;defect&gt;hello&lt;/defect&gt;, that exact text is displayed in the UI
          // which is not we want.

          oslcLink.TargetComment = System.Web.HttpUtility.HtmlDecode(oslcLink.TargetComment);
          // The decoded text is written back into the link itself, so OslcData.ToString returns it
          // and the removal operation receives it.
          processedItems.Add(oslcLink.TargetComment);
          items.Add(new OslcData(oslcLink));
        }

        var dialog = new CheckedListSelectionDialog(/* ParentControl= */ null, 
              /* title= */ FilesystemUILibraryResources.RemoveChangeRequestsCmd, 
              /* message= */ FilesystemUILibraryResources.RemoveChangeRequestsSelectMsg, 
              items.ToArray());
        WPFUtil.ShowModalDialog(dialog);
        var dialogResult = dialog.DialogResult;
        // DialogResult is nullable; only an explicit true counts as confirmation.
        if (dialogResult.HasValue && dialogResult.Value)
        {
          // Get the selected work items to remove their change requests...
          var selectedItems = dialog.GetSelectedItems();
          if (selectedItems != null)
          {
            for (int i = 0; i < selectedItems.Length; ++i)
            {
              // Only OslcData entries map back to links; anything else the dialog returns is
              // ignored.
              if (selectedItems[i] is OslcData)
              {
                oslcLinksToRemove.Add(((OslcData) selectedItems[i]).Link);
              }
            }
          }
          // Confirming with no items checked returns false, so no operation is created.
          return oslcLinksToRemove.Count > 0;
        }
      }
      return false;
    }
    #endregion

    #region GetOslcLinks...
    /// <summary>
    /// Flattens the OSLC links of every fetched change set into one array, in change set order;
    /// change sets with null or empty link arrays add nothing.
    /// </summary>
    private static ScmOslcLink[] GetOslcLinks(ScmChangeSetList result)
    {
      if (result == null || result.ChangeSets == null)
      {
        return null;
      }

      var oslcLinks = new List<ScmOslcLink>();
      foreach (var changeSet in result.ChangeSets)
      {
        if (changeSet.OslcLinks != null && changeSet.OslcLinks.Length != 0)
        {
          oslcLinks.AddRange(changeSet.OslcLinks);
        }
      }
      return oslcLinks.ToArray();
    }
    #endregion

    #region GetRepositoryURL...
    /// <summary>
    /// Uses only the first wrapper, since EvaluateCanExecute enables the command only when all
    /// wrappers report this same URL. Returns null for a null or empty array.
    /// </summary>
    private static string GetRepositoryURL(ChangeSetWrapper[] csWrappers)
    {
      return csWrappers != null && csWrappers.Length != 0 ? csWrappers[0].RepositoryURL : null;
    }
    #endregion

    #region GetChangeSetIDs...
    /// <summary>
    /// Returns one id per wrapper in wrapper order, or null when there are none;
    /// GetChangeRequestInfo then sends a null id array.
    /// </summary>
    private static List<string> GetChangeSetIDs(ChangeSetWrapper[] csWrappers)
    {
      if (csWrappers != null && csWrappers.Length != 0)
      {
        var changeSetIds = new List<string>(csWrappers.Length);
        foreach (var changeSet in csWrappers)
        {
          changeSetIds.Add(changeSet.ChangeSetId);
        }
        return changeSetIds;
      }
      return null;
    }
    #endregion

    #region OslcData...
    /// <summary>
    /// Wraps a link so it can be placed in the checked list dialog and mapped back to the link from
    /// the selection; ToString gives the link's comment.
    /// </summary>
    class OslcData : ICheckedSelectionDialogData
    {
      #region public ScmOslcLink Link...
      public ScmOslcLink Link
      {
        get;
        private set;
      }
      #endregion

      #region public OslcData(linkData)
      public OslcData(ScmOslcLink linkData)
      {
        Link = linkData;
      }
      #endregion

      #region public Uri Icon...

      public Uri Icon
      {
        get { return FilesystemImageCollection.GetImageUri("images\\wi_general.gif"); }
      }
      #endregion

      public override string ToString()
      {
        return Link.TargetComment;
      }
    }
    #endregion

    #region AreUnderRepository...
    /// <summary>
    /// True only when the array is non-empty, the first URL is non-empty, and every wrapper has
    /// exactly that URL under ordinal comparison. For example, URLs A and A give true, A and B give
    /// false, and an empty first URL gives false.
    /// </summary>
    private static bool AreUnderRepository(ChangeSetWrapper[] wrappers)
    {
      if (wrappers != null && wrappers.Length != 0)
      {
        // Get the repository URL of the first wrapper, it is the one to compare against...
        var repositoryURL = wrappers[0].RepositoryURL;
        if (!string.IsNullOrEmpty(repositoryURL))
        {
          foreach (var wrapper in wrappers)
          {
            if (!string.Equals(repositoryURL, wrapper.RepositoryURL))
            {
              return false;
            }
          }
          return true;
        }
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Retrieves the session cookies that were set after authenticating with the repository. If not authenticated, then this
    /// method will authenticate first to that repo before retrieving the cookies.
    /// </summary>
    private static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
    {
      try
      {
        return WebUIUtils.GetRepositorySessionCookies(repository);
      }
      catch (AuthenticationRequiredException)
      {
      }


      // Reached only after the first lookup reported that authentication is required. The
      // repository is re-authenticated when it can be; otherwise a login is shown. Then the
      // cookies are read again, and any failure of this second read goes to the caller.
      if (repository.CanReauthenticate())
      {
        repository.ReAuthenticate();
      }
      else
      {
        CommonLoginUtils.Login(null, repository);
      }

      return WebUIUtils.GetRepositorySessionCookies(repository);
    }

    /// <summary>
    /// WinINet cookie setter; SetSessionCookies uses it to store each unexpired repository session
    /// cookie under the repository URI before the login browser is shown.
    /// </summary>
    [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
    public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

    /// <summary>
    /// Copies the repository's session cookies into the WinINet store. Any exception, including one
    /// raised while logging in, is traced and swallowed, so the browser login still follows.
    /// </summary>
    private static void SetSessionCookies(ITeamRepository repo)
    {
      try
      {
        if (repo == null)
        {
          return;
        }
        CookieCollection cookies = GetRepositorySessionCookies(repo);
        if (cookies != null)
        {
          foreach (Cookie cookie in cookies)
          {
            if (!cookie.Expired)
            {
              InternetSetCookie(repo.ConnectionInfo.RepositoryURI, cookie.Name, cookie.Value);
            }
          }
        }
      }
      catch (Exception e)
      {
        RTCTrace.Msg(TraceLevel.Error, "Exception during evaluating and setting session cookies");
        RTCTrace.Exception(e);
      }
    }

    /// <summary>
    /// Opens the browser dialog at the given sign-in URL and returns the cookie it captured;
    /// RunSigningIn calls it through the UI dispatcher.
    /// </summary>
    private static string showLoginDialog(string oauthUri)
    {
      WebBrowserDialog dialog = new WebBrowserDialog();
      dialog.show(oauthUri);
      return dialog.ResultCookie;
    }

    /// <summary>
    /// Runs the base background run through RunSigningIn. The suffix setter writes to the
    /// RemoveChangeRequestOperation that CreateOperation built, so a retry after sign-in uses the
    /// new tokens.
    /// </summary>
    protected override bool RunOperationInBackground(AbstractOperation operation, IProgressMonitor monitor)
    {
      return RunSigningIn(dispatcher, () => base.RunOperationInBackground(operation, monitor),
          suffix => (operation as RemoveChangeRequestOperation).Suffix = suffix);
    }

    /// <summary>
    /// Runs an operation of a change request link, and again after each OSLC login failure with
    /// the sign-in's tokens as its suffix, until it succeeds or fails twice in a row for the same
    /// item URL, which stops an endless login loop. Adding a link signs in the same way.
    /// </summary>
    internal static bool RunSigningIn(Dispatcher dispatcher, Func<bool> run, Action<string> setSuffix)
    {
      bool bRetry = false;
      bool bResult = false;
      string lastItemURL = string.Empty;
      do
      {
        try
        {
          // Reset on every pass, so a run that returns normally ends the loop.
          bRetry = false;
          bResult = run();
        }
        catch (OslcLoginFailedException ex)
        {
          // A second failure in a row for the same item URL stops retrying. bResult is still false
          // here, since any normal return of run would already have ended the loop.
          if (lastItemURL == ex.itemURL)
          {
            break;
          }
          lastItemURL = ex.itemURL;
          string cookie = string.Empty;
          // The repository named by the exception as consumer is the one whose session cookies are
          // set and which receives the new cookie.
          ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(ex.ConsumerRepo);
          SetSessionCookies(repo);
          // Invoke is synchronous, so cookie holds the dialog's result when the next statement
          // runs; going through the dispatcher puts the dialog on the UI thread.
          dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input, new ThreadStart(delegate
          {
            cookie = showLoginDialog(ex.URL);
          }));
          RepositoryRestServiceProxy.DefaultInstance
              .GetServiceInterfaceManagerForRepository(repo)
              .GetGenericContentInterface()
              .setCookie(cookie);
          // Tokens derived from the sign-in URL and the cookie become the operation's suffix for
          // the next attempt.
          setSuffix(ChangeRequestUtils.GetOAuthTokens(ex.URL, cookie));
          bRetry = true;
        }
      } while (bRetry == true);
      // Exceptions other than an OSLC login failure are not caught and leave this method.
      return bResult;
    }
    /// <summary>
    /// After a run that was neither cancelled nor failed, announces that the selected change sets
    /// were refreshed, for the same repository and ids. Always returns true.
    /// </summary>
    public override bool PostRun(AbstractOperation oper, bool exceptionOrCancelled)
    {
      if (oper != null && !exceptionOrCancelled)
      {
        ScmEventMediator.DefaultInstance.OnChangeSetsRefreshed(Command,
            /* repositoryUrl= */ GetRepositoryURL(csWrappers),
            /* changeSetIds= */ GetChangeSetIDs(csWrappers));
      }
      return true;
    }

    #region EvaluateCanExecute...
    /// <summary>
    /// Enabled only for a non-empty selection whose change sets all come from one repository.
    /// </summary>
    protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
    {
      return AreUnderRepository(csWrappers);
    }
    #endregion
  }
}
