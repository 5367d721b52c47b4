/*
 * Caches, for each project area, the labels the quick-edit dialog shows for its overview fields.
 * The singleton subscribes to project-area login events when it is constructed. For each logged-in
 * area not yet cached, it runs the monitor overload of GetFieldNames through an OperationRunner
 * with a hidden progress viewer. The runner hands the fetched editor presentation to
 * SetFieldNames, which takes labels from the built-in overview page and stores them. The public
 * GetFieldNames only reads the cache, and lockObject guards the dictionary across the handler, the
 * callback and that reader.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    public class LightweightWorkItemEditorPresentation
    {
        public const string BUILT_IN_OVERVIEW_LAYOUT = "builtInOverviewLayout";
        public const string TITLE_KEY = "title";
        public const string DETAILS_SLOT = "details";
        public const string DESCRIPTION_SLOT = "description";
        public const string DISCUSSION_SLOT = "discussion";

        /// <summary>
        /// Entries are only ever added, never replaced or removed, so the first stored labels for
        /// an area stay for the life of the process.
        /// </summary>
        private readonly Dictionary<ProjectAreaWorkingCopy, LightweightWorkItemEditorFieldNames> projectAreaToFieldNamesMap;
        /// <summary>
        /// Static and shared by every access to the map, including the reader called from outside.
        /// </summary>
        private static readonly object lockObject = new object();

        private LightweightWorkItemEditorPresentation()
        {
            projectAreaToFieldNamesMap = new Dictionary<ProjectAreaWorkingCopy, LightweightWorkItemEditorFieldNames>();
            // Only areas reported by this event after the singleton exists are fetched.
            ProcessEventMediator.DefaultInstance.ProjectAreasLoggedIn += ProjectAreaLoggedIn;
        }

        /// <summary>
        /// Created eagerly during static initialisation, which also registers the login handler
        /// above.
        /// </summary>
        private static readonly LightweightWorkItemEditorPresentation instance =
            new LightweightWorkItemEditorPresentation();

        public static LightweightWorkItemEditorPresentation DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        private void ProjectAreaLoggedIn(object sender, ProjectAreaOperationEventArgs e)
        {
            foreach (ProjectAreaWorkingCopy loggedInProjectArea in e.GetProjectAreas())
            {
                lock (lockObject)
                {
                    // The entry is added only in the completion callback, so two events for the
                    // same area before that callback runs can both start a fetch; the second store
                    // is discarded.
                    if (!projectAreaToFieldNamesMap.ContainsKey(loggedInProjectArea))
                    {
                        RetrieveFieldNames(loggedInProjectArea);
                    }
                }
            }
        }

        private void RetrieveFieldNames(ProjectAreaWorkingCopy projectArea)
        {
            IProgressViewer viewer = new HiddenProgressViewer();
            OperationRunner<ProjectAreaWorkingCopy, EditorPresentationDTO> runner =
                new OperationRunner<ProjectAreaWorkingCopy, EditorPresentationDTO>(viewer);
            // The runner passes projectArea to GetFieldNames and then passes the result, the
            // cancel flag and any error to SetFieldNames.
            runner.Run(GetFieldNames, projectArea, SetFieldNames);
        }

        private EditorPresentationDTO GetFieldNames(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Reserves 100 work units; the finally block closes the monitor even if the server
            // call throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                WorkItemUILibraryResources.RETRIEVING_FIELD_NAMES_FOR_QUICK_EDIT_DIALOG, 100);
			try
            {
                IWorkItemClient client = WorkItemClient.DefaultInstance;
                return client.GetEditorPresentation(projectArea, null, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void SetFieldNames(ProjectAreaWorkingCopy projectArea, EditorPresentationDTO result, bool isCancelled,
            Exception error)
        {
            // A cancelled or failed fetch stores nothing, so a later login event for the same area
            // fetches again.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                return;
            }
			try
            {
                // Without pages nothing is cached; with pages an entry is stored even if no
                // overview page is found, leaving every label null.
                if (result != null && result.Pages != null)
                {
                    LightweightWorkItemEditorFieldNames fieldNames = new LightweightWorkItemEditorFieldNames();

                    foreach (PagePresentationDTO page in result.Pages)
                    {
                        // Only the first page whose layout is builtInOverviewLayout is read; the
                        // break after the sections loop stops the scan.
                        if (page.Layout.Equals(BUILT_IN_OVERVIEW_LAYOUT))
                        {
                            if (page.Sections == null)
                            {
                                // Leaves the page loop at once, so an overview page without
                                // sections still caches an all-null label set.
                                break;
                            }

                            foreach (SectionPresentationDTO section in page.Sections)
                            {
                                // A section with no title property yields an empty label rather
                                // than null.
                                String displayString = String.Empty;
                                if (section.Properties != null && section.Properties.Length > 0)
                                {
                                    foreach (Property property in section.Properties)
                                    {
                                        // The first property keyed "title" wins; any later ones
                                        // are ignored.
                                        if (property.Key.Equals(TITLE_KEY))
                                        {
                                            displayString = property.Value;
                                            break;
                                        }
                                    }
                                }

                                //Care only about some sections on the overview tab
                                if (section.Slot.Equals(DETAILS_SLOT))
                                {
                                    fieldNames.details = displayString;
                                    if (section.Presentations != null)
                                    {
                                        foreach (PresentationDTO presentation in section.Presentations)
                                        {
                                            if (presentation.AttributeId != null)
                                            {
                                                // GetProperty without binding flags finds only
                                                // public properties and matches case-sensitively.
                                                var field = fieldNames.GetType().GetProperty(presentation.AttributeId);
                                                if (field != null)
                                                {
                                                    field.SetValue(fieldNames, presentation.AttributeLabel, null);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (section.Slot.Equals(DESCRIPTION_SLOT))
                                {
                                    fieldNames.description = displayString;
                                }

                                if (section.Slot.Equals(DISCUSSION_SLOT))
                                {
                                    fieldNames.discussion = displayString;
                                }
                            }

                            break;
                        }
                    }

                    lock (lockObject)
                    {
                        // Checked again because the area may have been stored by another fetch
                        // since the login handler checked; Add would throw on a duplicate key.
                        if (!projectAreaToFieldNamesMap.ContainsKey(projectArea))
                        {
                            projectAreaToFieldNamesMap.Add(projectArea, fieldNames);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception during extraction is only traced, and no entry is stored for the
                // area.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    "LightWeightWorkItemEditorPresentation::SetFieldNames: error " + e);
            }
        }

        /// <summary>
        /// Returns null for an area whose labels have not been stored, so callers must handle a
        /// missing entry.
        /// </summary>
        public LightweightWorkItemEditorFieldNames GetFieldNames(ProjectAreaWorkingCopy projectArea)
        {
            lock (lockObject)
            {
                if (projectAreaToFieldNamesMap.ContainsKey(projectArea))
                {
                    return projectAreaToFieldNamesMap[projectArea];
                }

                return null;
            }
        }
    }
}
