using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Links change sets to the change requests picked in another (OSLC) tool: each change set
    /// gets a link to each change request, and each change request a back link to the change set.
    /// </summary>
    public class AssociateChangeRequestOperation : AbstractOperation
    {
        /// <summary>
        /// What to link: the change sets of one repository (ids, web addresses and comments in the
        /// same order) and the picked change requests.
        /// </summary>
        public class Arguments
        {
            /// <summary>
            /// A picked change request with its label and, when known, the repository it lives in.
            /// </summary>
            public class OslcData
            {
                public string Label { get; set; }
                public string OslcLink { get; set; }
                public string repoId { get; set; }
                public string repoUrl { get; set; }
            }

            public string SourceRepo { get; set; }
            public string[] ChangesetIDs { get; set; }
            public string[] changesetUri { get; set; }
            public string[] changesetComment { get; set; }
            public OslcData[] OslcLinks { get; set; }
            /// <summary>
            /// The thread a failed back link is reported on; none is reported without it.
            /// </summary>
            public Dispatcher dispatcher { get; set; }
        }

        private readonly Arguments arguments;
        /// <summary>
        /// The (change request, change set) index pairs this operation wrote a back link for. A run
        /// after a sign-in skips them; the other pairs, including those whose back link failed or
        /// was not written, are sent again as before.
        /// </summary>
        private readonly HashSet<Tuple<int, int>> linkedPairs = new HashSet<Tuple<int, int>>();

        /// <summary>
        /// Query parameters added to the change request requests: the OAuth tokens of a sign-in
        /// the change request server asked for (see ChangeRequestUtils.GetOAuthTokens).
        /// </summary>
        public string Suffix { get; set; }

        public AssociateChangeRequestOperation(Arguments arguments)
        {
            this.arguments = arguments;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            int changeSets = arguments.ChangesetIDs == null ? 0 : arguments.ChangesetIDs.Length;
            int links = arguments.OslcLinks == null ? 0 : arguments.OslcLinks.Length;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.AssociateChangeRequestProgress, 10 * changeSets * links + 1);
            try
            {
                for (int l = 0; l < links; l++)
                {
                    Arguments.OslcData link = arguments.OslcLinks[l];
                    for (int c = 0; c < changeSets; c++)
                    {
                        ProgressMonitorUtil.CheckCancel(monitor);
                        Tuple<int, int> pair = Tuple.Create(l, c);
                        if (linkedPairs.Contains(pair))
                        {
                            monitor.Worked(10);
                            continue;
                        }
                        ParmsPostAddChangeRequest parms = new ParmsPostAddChangeRequest();
                        parms.repositoryUrl = arguments.SourceRepo;
                        parms.changeSetId = arguments.ChangesetIDs[c];
                        parms.targetOslcResourceUri = link.OslcLink;
                        parms.targetLabel = link.Label;
                        parms.targetRepositoryURI = link.repoUrl;
                        parms.targetRepoId = link.repoId;
                        FilesystemClient.DefaultInstance.AddChangeRequest(parms, new SubProgressMonitor(monitor, 5));

                        // The change set keeps its link when the back link fails; the user is told.
                        // A sign-in the change request server asks for goes to the caller, which
                        // runs the operation again with the tokens in Suffix.
                        try
                        {
                            if (ChangeRequestUtils.TryAddBackLink(arguments.SourceRepo, link.OslcLink, arguments.changesetUri[c], Suffix))
                            {
                                linkedPairs.Add(pair);
                            }
                        }
                        catch (OslcLoginFailedException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, e);
                            if (arguments.dispatcher != null)
                            {
                                arguments.dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                                    MessageDialog.Warn(FilesystemClientResources.BackLinkCreationFailedTitle, FilesystemClientResources.BackLinkCreationFailedMessage)));
                            }
                        }
                        monitor.Worked(5);
                    }
                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
