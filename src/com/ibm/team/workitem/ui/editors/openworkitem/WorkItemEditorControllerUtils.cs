/*
 * Fills an OpenWorkItemEditorData for a new work item editor. RetrieveEditorDataForNewWorkItem
 * picks the type id, using the changed type when IsTypeChange is set. It loads editable values and
 * required ids for that type, then loads defaults and the new item's ItemId through
 * SetDefaultValues. It then requests link and approval header information for the project area and
 * finally sets Type. Each remote step gets its own SubProgressMonitor of the monitor begun at the
 * start, and cancellation is checked between phases.
 */
using System;
using System.Diagnostics;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.wrappers;
using Monitor = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;
using SubProgressMonitor = com.ibm.team.foundation.core.operationrunner.SubProgressMonitor;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.Xml.Serialization;
using com.ibm.team.workitem.ui.editors.openworkitem;

namespace com.ibm.team.workitem.ui.editors.openworkitem
{    
public static class WorkItemEditorControllerUtils
{
    public static OpenWorkItemEditorData RetrieveEditorDataForNewWorkItem(OpenWorkItemEditorData workItemData, Monitor monitor)
    {
        try
        {
            RTCTrace.Msg(TraceLevel.Verbose, $"WorkItemEditorControllerUtils: Entering RetrieveEditorDataForNewWorkItem");

            // The monitor returned by BeginWork replaces the argument, and the finally block calls
            // Done on it even when a step throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 100);

            //If the Editor is for "Type Change", we need to load the Edit Data for the Edit that has
            //Type set to the Id of the Type Change selected Type, instead of the current type
            string typeId = workItemData.TypeId;
            // This type choice must match the one in SetDefaultValues, so that editable values and
            // defaults describe the same type.
            if (workItemData.IsTypeChange)
            {
                typeId = workItemData.TypeChangedTypeId;
            }

            WorkItemEditableProperties workItemEditableProperties = WorkItemClient.DefaultInstance.GetWorkItemEditableProperties(
                    workItemData.ProjectArea, null, typeId, null, new SubProgressMonitor(monitor, 50));

            // A null response skips both map updates, but defaults and header information are
            // still requested.
            if (workItemEditableProperties != null)
            {
                UpdateEditorDataEditableProperties(workItemData, workItemEditableProperties);
                UpdateEditorDataRequiredProperties(workItemData, workItemEditableProperties);
            }
            ProgressMonitorUtil.CheckCancel(monitor);
            //Now call new work item rest to fill up the map
            SetDefaultValues(workItemData, new SubProgressMonitor(monitor, 20));

            WorkItemEditorPresentation.DefaultInstance.FetchWorkItemLinkHeaderInformation(workItemData.ProjectArea, false, new SubProgressMonitor(monitor, 30));
            WorkItemEditorPresentation.DefaultInstance.FetchWorkItemApprovalHeaderInformation(workItemData.ProjectArea, false, new SubProgressMonitor(monitor, 10));

            //Updating Type changed Data=============================================
            if (workItemData.IsTypeChange)
            {
                // Type is built from the chosen type's id, its label and its icon URL resolved
                // against the editor's repository. Nothing changes when TypeChangedType is null.
                UIItemDTO iUUIItemDTO = workItemData.TypeChangedType;
                if (iUUIItemDTO != null)
                {
                    Uri imagePath = ImageLocationFetcher.GetImageLocation(iUUIItemDTO.IconUrl, workItemData.Repository, monitor);
                    workItemData.Type = new WorkItemType(iUUIItemDTO.Id, iUUIItemDTO.Label, imagePath, null);
                }
            }
            else
            {
                // Check if the typeChangedType is not null and it is a typechange operation on this newly created editor even though
                // isTypeChange flag is not set to true for RC workaround
                if (workItemData.TypeChangedType != null)
                {
                    // In this branch Type comes from TypeBackUp, not TypeChangedType, and nothing
                    // changes when TypeBackUp is null.
                    UIItemDTO iUUIItemDTO = workItemData.TypeBackUp;                   
                    if (iUUIItemDTO != null)
                    {
                        Uri imagePath = ImageLocationFetcher.GetImageLocation(iUUIItemDTO.IconUrl, workItemData.Repository, monitor);
                        workItemData.Type = new WorkItemType(iUUIItemDTO.Id, iUUIItemDTO.Label, imagePath, null);
                    }
                }
            }
            //========================================================================= 

            ProgressMonitorUtil.CheckCancel(monitor);
            RTCTrace.Msg(TraceLevel.Verbose, $"WorkItemEditorControllerUtils: Exiting RetrieveEditorDataForNewWorkItem");
        }
        finally
        {
            monitor.Done();
        }
        return workItemData;
    }

    public static void UpdateEditorDataEditableProperties(OpenWorkItemEditorData workItemData, WorkItemEditableProperties workItemEditableProperties)
    {
        // Only sets whose UiItems is non-null are stored. If two sets share an AttributeName, the
        // later one replaces the earlier through the map's replace rule.
        UIItemSetDTO[] editablePropertiesArray = workItemEditableProperties.AllValues;
        if (editablePropertiesArray != null && editablePropertiesArray.Length > 0)
        {
            for (int i = 0; i < editablePropertiesArray.Length; i++)
            {
                string attributeID = editablePropertiesArray[i].AttributeName;
                if (editablePropertiesArray[i].UiItems != null)
                {
                    workItemData.AddToWorkItemEditablePropertiesMap(attributeID, editablePropertiesArray[i].UiItems);
                }
            }
        }
    }

    public static void UpdateEditorDataRequiredProperties(OpenWorkItemEditorData workItemData, WorkItemEditableProperties workItemEditableProperties)
    {
        // Repeated ids in the response are stored once, because AddToRequiredProperties skips ids
        // already present.
        string[] requiredProperties = workItemEditableProperties.RequiredProperties;
        if (requiredProperties != null && requiredProperties.Length > 0)
        {
            for (int i = 0; i < requiredProperties.Length; i++)
            {
                workItemData.AddToRequiredProperties(requiredProperties[i]);
            }
        }
    }

    /// <summary>
    /// Requests a new work item template for the project area and type, records its non-null
    /// attribute values as defaults, and takes its ItemId. It does not call Done on the monitor it
    /// is given. The editor data is returned unchanged when the response is null.
    /// </summary>
    public static OpenWorkItemEditorData SetDefaultValues(OpenWorkItemEditorData workItemData, Monitor monitor)
    {
        RTCTrace.Msg(TraceLevel.Verbose, $"WorkItemEditorControllerUtils: Entering SetDefaultValues");
        //If the Editor is for "Type Change", we need to load the Edit Data for the Edit that has
        //Type set to the Id of the Type Change selected Type, instead of the current type
        string typeId = workItemData.TypeId;
        if (workItemData.IsTypeChange)
        {
            typeId = workItemData.TypeChangedTypeId;
        }
        // Uses the same type choice as RetrieveEditorDataForNewWorkItem: TypeChangedTypeId during
        // a type change, else TypeId.
        WorkItemDTO workItemDTO = WorkItemClient.DefaultInstance.GetNewWorkItem(workItemData.ProjectArea, typeId, monitor);
        if (workItemDTO != null)
        {
            AttributeEntry[] attributesArray = workItemDTO.Attributes;
            if (attributesArray != null && attributesArray.Length > 0)
            {
                for (int i = 0; i < attributesArray.Length; i++)
                {
                    string attributeId = attributesArray[i].Key;
                    object attributeValue = attributesArray[i].Value;
                    // Attributes with null values are skipped, so GetAtrributeDefaultValue returns
                    // null for them just as for unknown ids.
                    if (attributeValue != null)
                    {
                        workItemData.AddToAtrributeToDefaultValueMap(attributeId, attributeValue); 
                    }
                }
            }

            // The editor's ItemId is overwritten with the id from the new item template.
            workItemData.ItemId = workItemDTO.ItemId;
        }
        RTCTrace.Msg(TraceLevel.Verbose, $"WorkItemEditorControllerUtils: Exiting SetDefaultValues");
        return workItemData;
    }   

}
}
