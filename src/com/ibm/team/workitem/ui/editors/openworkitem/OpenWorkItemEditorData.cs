/*
 * Holds the state behind one open work item editor: the repository URL, the item's ids, its type
 * and state, and the collections the controller fills: editable values per attribute, current
 * values, defaults for a new item, required attribute ids, approvals, links, subscribers, modified
 * link groups and rich hover data. The add methods replace an existing entry, so the latest value
 * wins. The list getters and the editable-properties getter return the live collections, so
 * callers change shared state through them. ClearAllMapData resets for a reload, while
 * ClearMapDataForTypeChange keeps the current attribute values. GetlinkDatainSaveFormat turns the
 * modified link groups into JSON strings for a save.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.ComponentModel;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.wrappers;
using Monitor = com.ibm.team.foundation.core.operationrunner.IProgressMonitor;
using SubProgressMonitor = com.ibm.team.foundation.core.operationrunner.SubProgressMonitor;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.workitem.ui.editors.openworkitem
{
    public class OpenWorkItemEditorData : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the URL is kept, and Repository looks the repository up again through
        /// TeamRepositoryClient.DefaultInstance on each read.
        /// </summary>
        private string repositoryURL;
        public ITeamRepository Repository
        {
            get
            {
                // A null or empty URL, as left by a null repository in the constructor, gives a
                // null Repository without a lookup.
                if (String.IsNullOrEmpty(repositoryURL))
                    return null;

                return TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
            }
        }

        //Project being worked on
        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        //Item Id of the currently opened Work Item
        public string ItemId { get; set; }

        //Id of the currently opened Work Item (read only)
        public int Id { get; internal set; }

        //Caption of the editor tab
        public string CaptionTabString { get; set; }

        //State Id of the editor
        public string StateId { get; set; }

        //Type Id of the editor
        public string TypeId { get; set; }

        //Type of the editor
        public WorkItemType Type { get; set; }

        //Map of attribute ids to editable values
        private readonly Dictionary<string, UIItemDTO[]> workitemEditablePropertiesMap;

        //Map of workitem attribtes
        private readonly Dictionary<string, object> workItemAttributeToValueMap;

        //List of modified link tree values
        private readonly List<Dictionary<string, string>> linkTreeModifiedValues;

        //Transient map of attribute ids to default values
        private readonly Dictionary<string, object> atrributeIdToDefaultValueMap;

        //Transient list of additional save parameters
        public string AdditionalSaveParams { get; set; }

        //Rich hover additional infomation
        private readonly IDictionary<string, RichHoverData> richHoverlinksMap;

        //Progress mode
        public bool IsProgressModeTimeSpent { get; set; }

        //Output format
        public bool IsOutputFormatModeMixed { get; set; }

        //List that contains approval info for presentation
        private readonly List<EditorApprovalDataFields> workItemApprovalsList;

        //List that contains Link Tree info for presentation
        private readonly List<EditorLinksDataFields> workItemLinkDataList;

        //List that contains Subscribers info for presentation
        private readonly List<WorkItemContributorWrapper> workItemSubscribersList;

        //List that keeps track of the required properties                
        private readonly List<string> requiredProperties;

        public OpenWorkItemEditorData(ITeamRepository repository, string workItemItemId, int workItemID)
        {
            // A null repository leaves repositoryURL null, and the item ids are stored either way.
            repositoryURL = (repository != null) ? repository.ConnectionInfo.RepositoryURI : null;
            ItemId = workItemItemId;
            Id = workItemID;

            // Every collection is created here and is readonly, so the clear methods empty them in
            // place and references already handed out by the getters stay valid.
            workitemEditablePropertiesMap = new Dictionary<string, UIItemDTO[]>();
            workItemAttributeToValueMap = new Dictionary<string, object>();
            workItemApprovalsList = new List<EditorApprovalDataFields>();
            workItemLinkDataList = new List<EditorLinksDataFields>();
            linkTreeModifiedValues = new List<Dictionary<string, string>>();
            workItemSubscribersList = new List<WorkItemContributorWrapper>();
            atrributeIdToDefaultValueMap = new Dictionary<string, object>();            
            richHoverlinksMap = new Dictionary<string, RichHoverData>(1);
            requiredProperties = new List<string>();
        }

        #region Utility Functions

        /// <summary>
        /// A null or empty URL is ignored. Otherwise any earlier entry for the URL is replaced by
        /// data.
        /// </summary>
        public void AddToRichHoverLinksMap(string linkURL, RichHoverData data)
        {
            if (!String.IsNullOrEmpty(linkURL))
            {
                if (richHoverlinksMap.ContainsKey(linkURL))
                    richHoverlinksMap.Remove(linkURL);
                richHoverlinksMap[linkURL] = data;
            }
        }

        //Get list of rich hover links
        public List<string> GetRichHoverLinks()
        {
            // Returns a copy of the keys, so changing the returned list does not change the map.
            return new List<string>(richHoverlinksMap.Keys);
        }

        //Add to WorkItem Editable Properties Map
        public void AddToWorkItemEditablePropertiesMap(string attributeName, UIItemDTO[] attributeValues)
        {
            // An existing key is removed and added again with the new array, so the last call for
            // an attribute wins. A null attributeName makes the Dictionary throw
            // ArgumentNullException.
            if (!workitemEditablePropertiesMap.ContainsKey(attributeName))
            {
                workitemEditablePropertiesMap.Add(attributeName, attributeValues);
            }
            else if (workitemEditablePropertiesMap.Remove(attributeName))
            {
                workitemEditablePropertiesMap.Add(attributeName, attributeValues);
            }
        }

        //Update WorkItem Attribute Map
        public void UpdateWorkItemAttributeMap(string attributeName, object attributeValue)
        {
            // The same replace-on-duplicate rule applies here. This map survives
            // ClearMapDataForTypeChange, so values loaded or entered before a type change remain.
            if (!workItemAttributeToValueMap.ContainsKey(attributeName))
            {
                workItemAttributeToValueMap.Add(attributeName, attributeValue);
            }
            else if (workItemAttributeToValueMap.Remove(attributeName))
            {
                workItemAttributeToValueMap.Add(attributeName, attributeValue);
            }
        }

        /// <summary>
        /// Contains and Remove use Equals. An equal entry is removed and the new object is
        /// appended, so the list holds no duplicates and the most recently added item sits last.
        /// </summary>
        public void AddWorkItemApprovalData(EditorApprovalDataFields approvalDataFields)
        {
            if (workItemApprovalsList.Contains(approvalDataFields))
            {
                workItemApprovalsList.Remove(approvalDataFields);
                workItemApprovalsList.Add(approvalDataFields);
                return;
            }
            workItemApprovalsList.Add(approvalDataFields);
        }

        /// <summary>
        /// The same move-to-end rule applies to subscribers: an equal contributor is replaced and
        /// placed last.
        /// </summary>
        public void AddSubscribersData(WorkItemContributorWrapper contributor)
        {
            if (workItemSubscribersList.Contains(contributor))
            {
                workItemSubscribersList.Remove(contributor);
                workItemSubscribersList.Add(contributor);
                return;
            }
            workItemSubscribersList.Add(contributor);
        }

        /// <summary>
        /// The same move-to-end rule applies to link rows: an equal entry is replaced and placed
        /// last.
        /// </summary>
        public void AddLinkTreeItemData(EditorLinksDataFields linkDataFields)
        {
            if (workItemLinkDataList.Contains(linkDataFields))
            {
                workItemLinkDataList.Remove(linkDataFields);
                workItemLinkDataList.Add(linkDataFields);
                return;
            }
            workItemLinkDataList.Add(linkDataFields);
        }

        //Helpful function for Link Tree!
        public void AddToLinkTreeModifiedValues(Dictionary<string, string> linkgroup)
        {
            // Dictionary does not override Equals, so Contains matches only the same instance. A
            // new dictionary with identical content is appended as a separate group and becomes a
            // separate JSON string on save.
            if (linkTreeModifiedValues.Contains(linkgroup))
            {
                linkTreeModifiedValues.Remove(linkgroup);
                linkTreeModifiedValues.Add(linkgroup);
                return;
            }
            linkTreeModifiedValues.Add(linkgroup);
        }

        /**
         * This list keeps track of all the properties that are currently required
         */        
        public void AddToRequiredProperties(string attributeId) 
        {
            // Ids are kept unique and in the order they were first added.
            if (!requiredProperties.Contains(attributeId))
            {
                requiredProperties.Add(attributeId);
            }
        }

        /**
         * This transient list keeps track of all the attribute -> default value pairs
         */
        public void AddToAtrributeToDefaultValueMap(string attributeId, object attributeValue)
        {
            // A default already present for the id is dropped first, so Add does not throw on a
            // duplicate key.
            if (atrributeIdToDefaultValueMap.ContainsKey(attributeId))
            {
                atrributeIdToDefaultValueMap.Remove(attributeId);
            }
            atrributeIdToDefaultValueMap.Add(attributeId, attributeValue);            
        }

        /// <summary>
        /// Returns null for a null or empty URL or for an unknown URL, since TryGetValue leaves the
        /// out value null when the key is missing.
        /// </summary>
        public RichHoverData GetRichHoverData(string linkUrl)
        {
            RichHoverData richHoverData = null;
            if (!String.IsNullOrEmpty(linkUrl))
            {
                richHoverlinksMap.TryGetValue(linkUrl, out richHoverData);
            }
            return richHoverData;
        }

        //Get WorkItem Editable Properties Map
        public Dictionary<string, UIItemDTO[]> GetWorkItemEditablePropertiesMap()
        {
            // Returns the live dictionary, so callers' changes affect this editor's data.
            return workitemEditablePropertiesMap;
        }

        //Get UIItemDTO array if the "attributeId" key exists in the EditablePropertiesMap
        public UIItemDTO[] GetWorkItemEditablePropertiesMap(string attributeId)
        {
            // Null means either that the attribute is absent or that a null array was stored for
            // it.
            if ((workitemEditablePropertiesMap != null) && workitemEditablePropertiesMap.ContainsKey(attributeId))
            {
                return workitemEditablePropertiesMap[attributeId];
            }
            return null;
        }

        //Get Work Item attribute value.
        public object GetworkItemAttributeValue(string attributeId)
        {
            // Null means either no value was recorded for the attribute or a null value was
            // stored.
            if ((workItemAttributeToValueMap != null) && workItemAttributeToValueMap.ContainsKey(attributeId))
            {
                return workItemAttributeToValueMap[attributeId];
            }
            return null;
        }

        /// <summary>
        /// Only non-null defaults are stored by SetDefaultValues, so null here means there is no
        /// default.
        /// </summary>
        public object GetAtrributeDefaultValue(string attributeId)
        {
            if ((atrributeIdToDefaultValueMap != null) && atrributeIdToDefaultValueMap.ContainsKey(attributeId))
            {
                return atrributeIdToDefaultValueMap[attributeId];
            }
            return null;
        }

        //Clear all maps
        public void ClearAllMapData()
        {
            // Resets everything for a reload except the approvals list and the rich hover map.
            // AdditionalSaveParams becomes empty rather than null.
            workitemEditablePropertiesMap.Clear();
            AdditionalSaveParams = string.Empty;
            workItemAttributeToValueMap.Clear();
            linkTreeModifiedValues.Clear();
            workItemSubscribersList.Clear();
            workItemLinkDataList.Clear();
            atrributeIdToDefaultValueMap.Clear();
            requiredProperties.Clear();
        }

        public void ClearMapDataForTypeChange()
        {
            // Same as ClearAllMapData except that workItemAttributeToValueMap is kept, so current
            // values carry over to the new type.
            AdditionalSaveParams = string.Empty;
            workitemEditablePropertiesMap.Clear();
            linkTreeModifiedValues.Clear();
            workItemSubscribersList.Clear();
            workItemLinkDataList.Clear();
            atrributeIdToDefaultValueMap.Clear();
            requiredProperties.Clear();
        }

        public List<EditorApprovalDataFields> GetWorkItemApprovalsList()
        {
            return workItemApprovalsList;
        }

        public List<EditorLinksDataFields> GetWorkItemLinkDataList()
        {
            return workItemLinkDataList;
        }

        public List<WorkItemContributorWrapper> GetWorkItemSubscribersList()
        {
            return workItemSubscribersList;
        }

        public List<String> GetRequiredProperties()
        {
            return requiredProperties;
        }

        //Check to see if the attribute is required.
        public bool IsRequiredProperty(string inputId)
        {
            // A linear search over the required ids; an id counts as required only if
            // AddToRequiredProperties added it.
            return (requiredProperties.Contains(inputId));
        }

        public string[] GetlinkDatainSaveFormat()
        {
            return GetLinkDataInAcceptedSaveFormat(linkTreeModifiedValues);
        }

        /// <summary>
        /// The parameter shadows the field of the same name, and the public wrapper passes that
        /// field in.
        /// </summary>
        private string[] GetLinkDataInAcceptedSaveFormat(List<Dictionary<string, string>> linkTreeModifiedValues)
        {
            if (linkTreeModifiedValues != null && linkTreeModifiedValues.Count > 0)
            {
                // The array is sized to the number of groups, but null or empty groups are skipped
                // without advancing the counter. For example, three groups with an empty second
                // one give [json1, json3, null].
                String[] linkInfoArray = new String[linkTreeModifiedValues.Count];
                int linkInfoArrayCounter = 0;
                foreach (Dictionary<string, string> linkGroup in linkTreeModifiedValues)
                {
                    if (linkGroup != null && linkGroup.Count > 0)
                    {
                        //Initializing responseJsonObject();
                        ICollection<string> linkGroupKeys = linkGroup.Keys;
                        com.ibm.team.foundation.json.JSONObject responseJsonObject = new com.ibm.team.foundation.json.JSONObject();

                        // Each key of the group becomes a field of one JSON object, with the
                        // string value stored under it.
                        foreach (string linkGroupKey in linkGroupKeys)
                        {
                            responseJsonObject.Put(linkGroupKey, linkGroup[linkGroupKey]);
                        }

                        linkInfoArray[linkInfoArrayCounter++] = responseJsonObject.ToString(false);
                    }
                }
                return linkInfoArray;
            }
            // Null, not an empty array, is returned when there are no modified link groups.
            return null;
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot cause a null reference.
            PropertyChangedEventHandler propChanged = PropertyChanged;
            if (propChanged != null)
            {
                propChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        #region Flags
        public bool IsNewFlagOn { get; set; }

        public int StateIndex { get; set; }

        /// <summary>
        /// When true, WorkItemEditorControllerUtils loads properties and defaults for
        /// TypeChangedTypeId instead of TypeId and builds Type from TypeChangedType.
        /// </summary>
        public bool IsTypeChange { get; set; }

        public string TypeChangedTypeId { get; set; }

        public UIItemDTO TypeChangedType { get; set; }

        /// <summary>
        /// Read by WorkItemEditorControllerUtils to rebuild Type when TypeChangedType is set but
        /// IsTypeChange is false.
        /// </summary>
        public UIItemDTO TypeBackUp { get; set; }

        public string NewWorkItemTimeStampCaption { get; set; }

        #endregion

        #region Editor Data Clearance        

        public void ClearWorkItemLinkDataList()
        {
            workItemLinkDataList.Clear();
        }

        public void ClearWorkItemSubscribersList()
        {
            workItemSubscribersList.Clear();
        }

        /// <summary>
        /// The approvals list is emptied only here, because neither bulk clear method touches it.
        /// </summary>
        public void ClearWorkItemApprovalsList()
        {
            workItemApprovalsList.Clear();
        }

        internal void ClearRequiredPropertiesList()
        {
            requiredProperties.Clear();
        }

        #endregion


    }
}
