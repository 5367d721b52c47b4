/*
 * Copies attribute entries from a work item DTO into a WorkItemWebEditorData and builds a caption
 * string from a summary and id. UpdateAttributesData writes the entries into the editor data's
 * attribute map. Along the way it resolves the project area through the process client and the
 * type icon through ImageLocationFetcher, reporting progress as it goes.
 * UpdateSummaryAndTypeAttribute handles only the summary and type entries and reports no progress.
 * GetIdAndSummary reads the raw id and summary from the same attribute array, and
 * MakeCaptionString formats such a pair for display.
 */
namespace com.ibm.team.workitem.ui.editors.utils
{
    using System;
    using System.Text;
    using com.ibm.team.workitem.ui.editors.webui;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.workitem.ui.resources;
    using com.ibm.team.repository.common;
    using com.ibm.team.process.common;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.process;
    using com.ibm.team.foundation.ui.util;
    using System.Web;
    using com.ibm.team.workitem.query.rest.dto;

    public class WorkItemWebEditorUtil
    {
        public WorkItemWebEditorUtil() { }

        /// <summary>
        /// Markup is removed with HtmlToStringConverter before HTML entities are decoded. The id
        /// then fills placeholder {0} of the resource format string and the decoded summary fills
        /// {1}.
        /// </summary>
        public static string MakeCaptionString(string summary, int id)
        {
            string decodedSummary = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(summary));
            return String.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, id, decodedSummary);
        }

        /// <summary>
        /// Walks every attribute of workingCopy and stores it in editorData's map; the project area
        /// and type entries also set ProjectArea, Type and TypeId. Progress is reported against a
        /// 100-unit task, and monitor.Done runs in the finally block even when a lookup throws.
        /// </summary>
        public static void UpdateAttributesData(WorkItemWebEditorData editorData, WorkItemDTO workingCopy, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);

            try
            {
                if (workingCopy.Attributes != null && workingCopy.Attributes.Length > 0)
                {
                    for (int i = 0; i < workingCopy.Attributes.Length; i++)
                    {
                        string key = workingCopy.Attributes[i].Key;
                        object value = workingCopy.Attributes[i].Value;
                        // The value is cast directly to UIItemDTO, so a projectArea entry of any
                        // other type throws InvalidCastException; its Id is the UUID handed to the
                        // process client.
                        if (key.Equals("projectArea"))
                        {
                            String uuid = ((UIItemDTO)value).Id;
                            monitor.Worked(40);
                            ProjectAreaWorkingCopy projectAreaWorkingCopy = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(editorData.Repository, uuid, new SubProgressMonitor(monitor, 50));
                            monitor.Worked(50);
                            editorData.ProjectArea = projectAreaWorkingCopy;
                            editorData.UpdateWorkItemAttributeMap(key, value);
                        }
                        else if (key.Equals("workItemType"))
                        {
                            // A type value that is not a UIItemDTO is skipped entirely, so it does
                            // not reach the attribute map either.
                            UIItemDTO workItemType = value as UIItemDTO;
                            if (workItemType != null)
                            {
                                Uri imageLocation = ImageLocationFetcher.GetImageLocation(workItemType.IconUrl, editorData.Repository,
                                                    new SubProgressMonitor(monitor, 90));
                                monitor.Worked(90);
                                editorData.Type = new WorkItemType(workItemType.Id, workItemType.Label, imageLocation, null);
                                editorData.TypeId = workItemType.Id;
                                editorData.UpdateWorkItemAttributeMap(key, workItemType);
                            }
                        }
                        else
                        {
                            editorData.UpdateWorkItemAttributeMap(key, value);
                        }
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Copies only the summary and type entries and ignores every other key. The icon lookup
        /// gets a NullProgressMonitor, so no progress is reported. Comparing from the literal side
        /// means a null key simply fails to match.
        /// </summary>
        public static void UpdateSummaryAndTypeAttribute(WorkItemWebEditorData editorData, WorkItemDTO workingCopy)
        {
            if (workingCopy.Attributes != null && workingCopy.Attributes.Length > 0)
            {
                for (int i = 0; i < workingCopy.Attributes.Length; i++)
                {
                    if (("summary").Equals(workingCopy.Attributes[i].Key))
                    {
                        object summaryObj = workingCopy.Attributes[i].Value;
                        // Summaries that are not ContentDTO are left out of the map.
                        if (summaryObj is ContentDTO)
                        {
                            editorData.UpdateWorkItemAttributeMap("summary", summaryObj);
                        }
                    }
                    else if (("workItemType").Equals(workingCopy.Attributes[i].Key))
                    {
                        UIItemDTO workItemType = workingCopy.Attributes[i].Value as UIItemDTO;
                        if (workItemType != null)
                        {
                            Uri imageLocation = ImageLocationFetcher.GetImageLocation(workItemType.IconUrl, editorData.Repository,
                                                new NullProgressMonitor());
                            editorData.Type = new WorkItemType(workItemType.Id, workItemType.Label, imageLocation, null);
                            editorData.TypeId = workItemType.Id;
                            editorData.UpdateWorkItemAttributeMap("workItemType", workItemType);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Both outputs start at null and 0 and keep those values when the array is null, empty or
        /// lacks the keys. The summary is returned as raw Content, without the decoding
        /// MakeCaptionString applies.
        /// </summary>
        public static void GetIdAndSummary(WorkItemDTO workingCopy, out string summary, out int id)
        {
            summary = null;
            id = 0;
            if (workingCopy.Attributes != null && workingCopy.Attributes.Length > 0)
            {
                for (int i = 0; i < workingCopy.Attributes.Length; i++)
                {
                    if (("summary").Equals(workingCopy.Attributes[i].Key))
                    {
                        object summaryObj = workingCopy.Attributes[i].Value;
                        if (summaryObj is ContentDTO)
                        {
                            summary = (summaryObj as ContentDTO).Content;
                        }

                    }
                    else if ("id".Equals(workingCopy.Attributes[i].Key))
                    {
                        object idObj = workingCopy.Attributes[i].Value;
                        if (idObj is UIItemDTO)
                        {
                            String idStr = (idObj as UIItemDTO).Id;
                            // TryParse writes 0 on failure, so an id of "42" yields 42 while "abc"
                            // yields 0. A later "id" entry overwrites an earlier result.
                            Int32.TryParse(idStr, out id);
                        }
                    }
                }
            }

        }

    }
}
