/*
 * Supplies the work item UI with shared helpers for opening work items and web links. The helpers
 * are kept in static fields that callers may replace through the setters. Each getter builds a
 * default when its field is null, so the defaults apply until a setter is used. The default
 * helpers send every request to a browser. One goes through the web client UI provider of the
 * process UI environment. The other builds view URLs from work item ids and opens them in the
 * default browser.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// This class is intended to serve as a workbench for the UI framework.
    /// </summary>
    public class WorkItemClientUIEnvironment
    {
        private static IWorkItemEditorHelper workItemEditorHelper;
        private static IWorkItemWebUIProvider workItemWebUIProvider;

        public static IWorkItemEditorHelper CurrentWorkItemEditorHelper
        {
            get
            {
                if (workItemEditorHelper == null)
                {
                    workItemEditorHelper = new DefaultWorkItemEditorHelper();
                }
                return workItemEditorHelper;
            }
            // Assigning null does not turn the helper off, because the next get builds a fresh
            // default.
            set { workItemEditorHelper = value; }
        }
        public static IWorkItemWebUIProvider CurrentWorkItemWebUIProvider
        {
            get
            {
                if (workItemWebUIProvider == null)
                {
                    workItemWebUIProvider = new DefaultWorkItemWebUIProvider();
                }
                return workItemWebUIProvider;
            }
            set { workItemWebUIProvider = value; }
        }
    }

    public class DefaultWorkItemWebUIProvider : IWorkItemWebUIProvider
    {
        public void OpenWebURL(Uri uri)
        {
            com.ibm.team.process.ui.WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(uri.ToString());
        }

        /// <summary>
        /// The element and the repository are not used, and the link goes straight to OpenWebURL.
        /// </summary>
        public void HandleOpeningUriLink(DependencyObject dependencyObject, ITeamRepository repository, Uri navUri)
        {
            OpenWebURL(navUri);
        }
    }
    public class DefaultWorkItemEditorHelper : IWorkItemEditorHelper
    {

        public void OpenWorkItemInDefaultEditor(DependencyObject parent, WorkItemHistoryWrapper wrapper)
        {
            // The view URL is built from the wrapper's id and the parent of its project area.
            var uri = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrl(wrapper.Id.ToString(), wrapper.ProjectArea.Parent);

            ibm.team.foundation.core.utils.BrowserUtil.OpenInDefaultBrowser(uri.WebURL);
        }

        public void OpenWorkItemInWebEditor(ibm.team.workitem.common.web.location.Location location)
        {
            ibm.team.foundation.core.utils.BrowserUtil.OpenInDefaultBrowser(location.WebURL);
        }

        public void OpenWorkItemsInDefaultEditor(DependencyObject parentControl, List<int> workItemIdList, ibm.team.repository.common.ITeamRepository repository)
        {
            // A null list opens nothing. Otherwise each id gets its own browser call, so three ids
            // open three pages.
            if (workItemIdList != null)
            {
                foreach (int workItemId in workItemIdList)
                {
                    var uri = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrl(workItemId.ToString(), repository);
                    ibm.team.foundation.core.utils.BrowserUtil.OpenInDefaultBrowser(uri.WebURL);
                }
            }
        }
    }
    public class LightWeightWorkitemHelper
    {
        public static ILightWeightWorkitemUIProvider LightWeightWorkitemUIProvider
        {
            // Unlike the cached helpers above, every get returns a new provider instance.
            get { return new com.ibm.team.workitem.ui.editors.lightweighteditor.ProcessAwareLightWeightWorkitemUIProvider(); }
        }
    }
}
