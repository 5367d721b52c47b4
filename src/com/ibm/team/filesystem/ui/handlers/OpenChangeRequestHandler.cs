/*
 * Opens the change requests linked to a fixed set of change sets through the web client UI
 * provider. CreateOperation starts an operation runner with a progress dialog.
 * GetChangeRequestInfo fetches the change sets from the repository, including their OSLC links.
 * ProcessChangeRequestInfo then flattens the links, drops repeated target URIs and opens each
 * remaining one. CreateOperation returns null on every path, so the base handler receives no
 * operation and all work goes through the runner.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using operationrunner = com.ibm.team.foundation.core.operationrunner;
using foundation_ui = com.ibm.team.foundation.ui;
using ui_operationrunner = com.ibm.team.foundation.ui.operationrunner;
using web = com.ibm.team.process.ui;
using FilesystemUILibraryResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;
using com.ibm.team.scm.common.wrappers;
using UiUtil = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class OpenChangeRequestHandler : com.ibm.team.foundation.ui.handlers.OperationCommandHandler
    {
        /// <summary>
        /// Both constructors fix the change sets at construction; this one also captures the parent
        /// control's dispatcher.
        /// </summary>
        public OpenChangeRequestHandler(DependencyObject parentControl, ChangeSetWrapper[] csWrappers, ICommand command)
            : base(parentControl, command)
        {
            this.csWrappers = csWrappers;
            this.dispatcher = parentControl.Dispatcher;
        }

        /// <summary>
        /// Variant for callers without a parent control: the base handler receives null as its
        /// parent and the dispatcher is given directly.
        /// </summary>
        public OpenChangeRequestHandler(Dispatcher dispatcher, ChangeSetWrapper[] csWrappers, ICommand command)
            : base(null, command)
        {
            this.csWrappers = csWrappers;
            this.dispatcher = dispatcher;
        }

        public override string ActionTitle
        {
            get
            {
                return UiUtil.OpenChangeRequests;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.ErrorOpenChangeRequest;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // With no change sets there is nothing to fetch, so no runner is started.
            if (csWrappers == null || csWrappers.Length == 0)
            {
                return null;
            }
            
            // The runner is marked blocking, and its progress dialog uses the same title as the
            // messages shown later.
            var opRunner = new operationrunner.OperationRunner<ChangeSetWrapper[], ScmChangeSetList>(new ui_operationrunner.ProgressMonitorDialog(null, UiUtil.OpenChangeRequests))
            {
                IsBlocking = true
            };

            // GetChangeRequestInfo receives csWrappers as its argument. ProcessChangeRequestInfo
            // then receives that argument, the result, the cancel flag and any exception.
            opRunner.Run(new operationrunner.OperationRunner<ChangeSetWrapper[], ScmChangeSetList>.RunWithProgress(GetChangeRequestInfo),
                csWrappers,
                new operationrunner.OperationRunner<ChangeSetWrapper[], ScmChangeSetList>.RunCompleted(ProcessChangeRequestInfo));

            return null;
        }

        /// <summary>
        /// Get change request info which these change sets link to.
        /// </summary>
        private ScmChangeSetList GetChangeRequestInfo(ChangeSetWrapper[] argument, operationrunner.IProgressMonitor monitor)
        {
            try
            {
                // Progress is split into 100 units: 10 after starting, 10 after resolving the
                // service, and the remaining 80 passed to the REST call through a sub-monitor.
                monitor = operationrunner.ProgressMonitorUtil.BeginWork(monitor, UiUtil.GeneralProgressMessage, 100);
                monitor.Worked(10);

                // Only the first wrapper's repository URL is used, so every change set is queried
                // against that one repository. The csWrappers field is read here rather than the
                // argument.
                var teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(GetRepositoryURL(csWrappers));
                var scmClient = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(teamRepository).GetModeledRestServiceInterface<com.ibm.team.scm.common.rest.IScmRichClientRestService>();
                monitor.Worked(10);

                // OSLC links are requested because ProcessChangeRequestInfo takes the change
                // request URIs from them; reasons are not requested.
                var csParam = new com.ibm.team.scm.common.rest.ParmsGetChangeSets
                {
                    changeSetItemIds = GetChangeSetIDs(csWrappers),
                    includeOslcLinks = true,
                    includeReasons = false
                };

                return scmClient.postGetChangeSets(csParam, new operationrunner.SubProgressMonitor(monitor, 80/*progress*/));
            }
            finally
            {
                // Done is called in finally, so the monitor is closed even when the lookup throws.
                monitor.Done();
            }
        }

        private void ProcessChangeRequestInfo(ChangeSetWrapper[] argument, ScmChangeSetList result, bool iscanceled, Exception exception)
        {
            // Cancellation ends silently. An error is shown through the exception handler and
            // nothing is opened.
            if (iscanceled)
                return;

            if (exception != null)
            {
                foundation_ui.ExceptionHandler.HandleException(UiUtil.OpenChangeRequests, FilesystemUILibraryResources.GeneralFailedMessage, exception);
                return;
            }

            var links = GetOslcLinks(result);
            // When the result has no change sets or no links at all, an information message is
            // shown instead.
            if (links == null || links.Length == 0)
            {
                foundation_ui.MessageDialog.Info(null, UiUtil.OpenChangeRequests, FilesystemUILibraryResources.NoChangeRequestsMsg);
                return;
            }

            // Order of first appearance is kept. For example, links A, B, A from two change sets
            // open A and then B, once each.
            List<String> crUrl = new List<string>(links.Length);
            foreach (var link in links)
            {
                if (!crUrl.Contains(link.TargetUri)) // avoid duplication
                    crUrl.Add(link.TargetUri);
            }

            OpenChangeRequests(crUrl);
        }

        private static void OpenChangeRequests(IEnumerable<string> crUrl)
        {
            // Each distinct URL is handed to the current web client UI provider in turn.
            foreach (var url in crUrl)
                global::com.ibm.team.process.ui.WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

        private static ScmOslcLink[] GetOslcLinks(ScmChangeSetList result)
        {
            // A null result or a null change set list yields null, which the caller treats the
            // same as an empty array.
            if (result == null || result.ChangeSets == null)
                return null;

            var crList = new List<ScmOslcLink>();

            // Links from all change sets are flattened into one array; change sets with null or
            // empty link arrays add nothing.
            foreach (var changeset in result.ChangeSets)
            {
                if (changeset.OslcLinks != null && changeset.OslcLinks.Length > 0)
                    crList.AddRange(changeset.OslcLinks);
            }

            return crList.ToArray();
        }

        private static string GetRepositoryURL(ChangeSetWrapper[] csWrappers)
        {
            // Returns null for a null or empty array; CreateOperation has already stopped before
            // that case.
            if (csWrappers != null && csWrappers.Length > 0)
                return csWrappers[0].RepositoryURL;
            return null;
        }

        private static string[] GetChangeSetIDs(ChangeSetWrapper[] csWrappers)
        {
            // Returns the change set item ids in wrapper order, or null for a null or empty array.
            if (csWrappers != null && csWrappers.Length > 0)
            {
                var csIds = new List<string>(csWrappers.Length);
                foreach (var csw in csWrappers)
                    csIds.Add(csw.ChangeSetId);
                return csIds.ToArray();
            }
            return null;
        }

        private readonly Dispatcher dispatcher;
        private readonly ChangeSetWrapper[] csWrappers;
        private AbstractOperation operation;
    }
}
