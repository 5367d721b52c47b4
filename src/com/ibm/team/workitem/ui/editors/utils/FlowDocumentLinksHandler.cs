/*
 * Opens the links that are clicked in flow documents. The routed-event handler reads the clicked
 * Hyperlink's NavigateUri and passes it to OpenArtifactUtil. The overload that takes a control and
 * a URI treats work item links in a known repository specially: it checks the connection again,
 * then opens the link in the repository or as a web URL. It sends any other URI to
 * OpenArtifactUtil. Both methods log exceptions and do not rethrow them.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.process.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.web;

namespace com.ibm.team.workitem.ui.editors.utils
{
    class FlowDocumentLinksHandler
    {
        /// <summary>
        /// Text searched for in a URI's path and query to recognise work item links.
        /// </summary>
        private static String WORK_ITEM_NAME_SPACE = "com.ibm.team.workitem.WorkItem";

        public static void OnHyperLinkClickOnFlowDocument(object sender, RoutedEventArgs e)
        {
            Hyperlink selectedLink = e.OriginalSource as Hyperlink;
            // Events whose original source is not a Hyperlink are ignored.
            if (null == selectedLink) return;
            Uri navigateUri = selectedLink.NavigateUri;

            try
            {
                if (navigateUri != null)
                {
                    OpenArtifactUtil.OpenArtifact(sender as DependencyObject, navigateUri.ToString());
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
        }

        public static void OnHyperLinkClickOnFlowDocument(DependencyObject control, Uri navUri)
        {
            try
            {
                ITeamRepository repo = EditorWorkItemUtils.GetConnectedRepositoryForUri(navUri.ToString());
                // Work item handling needs both a repository found for the URI and this text in
                // its path; otherwise a non-null URI goes to the generic opener.
                if ((null != repo) && (!string.IsNullOrEmpty(navUri.PathAndQuery)) && (navUri.PathAndQuery.Contains(WORK_ITEM_NAME_SPACE)))
                {
                    // The result of this check replaces the first repository and may be null.
                    repo = RepositoryConnectionUtils.ValidateRepositoryConnection(control, repo.ConnectionInfo.RepositoryURI);
                    if ((null != repo) && (repo.State == TeamRepositoryState.CONNECTED))
                    {
                        WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.HandleOpeningUriLink(control, repo, navUri);
                    }
                    else
                    {
                        // If the repository is null or not connected, the link still opens as a
                        // plain web URL.
                        WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.OpenWebURL(navUri);
                    }
                }
                else if(navUri != null)
                {
                    OpenArtifactUtil.OpenArtifact(control, navUri.ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at error level and swallowed, so a failed link never
                // escapes the click.
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
        }
    }
}
