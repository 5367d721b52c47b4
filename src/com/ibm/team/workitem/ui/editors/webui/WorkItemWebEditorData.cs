/*
 * Holds the state of one work item editor: the repository address, identifiers, project area,
 * type, and two dictionaries keyed by attribute id. One dictionary holds current values and the
 * other holds defaults. WorkItemWebEditorUtil fills the value dictionary through
 * UpdateWorkItemAttributeMap and sets ProjectArea, Type and TypeId. Setting Type raises
 * PropertyChanged so listeners can refresh. ClearAllMapData empties both dictionaries, while
 * ClearMapDataForTypeChange empties only the defaults.
 */
namespace com.ibm.team.workitem.ui.editors.webui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using com.ibm.team.process.common;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.workitem.ui.editors;
    using com.ibm.team.process;

    public class WorkItemWebEditorData
    {
        /// <summary>
        /// Only the URI is kept; Repository looks the repository up again on every read.
        /// </summary>
        private String repositoryURL;

        private readonly Dictionary<String, Object> workItemAttributeToValueMap;
        private readonly Dictionary<String, Object> atrributeIdToDefaultValueMap;

        public ITeamRepository Repository
        {
            get
            {
                // When no URI was stored, for example because the constructor received a null
                // repository, Repository returns null.
                if (String.IsNullOrEmpty(repositoryURL))
                {
                    return null;
                }
                return TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURL);
            }
        }

        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public String ItemId { get; set; }

        public int Id { get; set; }

        public String CaptionTabString { get; set; }

        public String StateId { get; set; }

        public String TypeId { get; set; }

        public WorkItemType type { get; set; }

        public WorkItemType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Only this setter raises the event; assigning the lowercase type property
                // directly notifies no listener.
                type = value;
                Notify("Type");
            }
        }

        public WorkItemWebEditorData(ITeamRepository repository, String workItemItemId, int workItemID)
        {

            repositoryURL = repository != null ? repository.ConnectionInfo.RepositoryURI : null;
            this.ItemId = workItemItemId;
            this.Id = workItemID;

            workItemAttributeToValueMap = new Dictionary<string, Object>();

            atrributeIdToDefaultValueMap = new Dictionary<string, Object>();

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(String propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public bool IsNewFlagOn { get; set; }
        public String NewWorkItemTimeStampCaption { get;  set; }

      
       /// <summary>
       /// A missing id and a stored null both return null. A null id makes ContainsKey throw
       /// ArgumentNullException.
       /// </summary>
       public object GetworkItemAttributeValue(String attributeId)
        {
            if (workItemAttributeToValueMap != null
                && workItemAttributeToValueMap.ContainsKey(attributeId))
            {
                return workItemAttributeToValueMap[attributeId];
            }
            return null;
        }
        /// <summary>
        /// Works as insert-or-replace: a new key is added, and an existing key is removed and
        /// re-added with the new value, so each attribute keeps only its latest value.
        /// </summary>
        public void UpdateWorkItemAttributeMap(String attributeName, Object attributeValue)
        {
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
        /// Follows the same insert-or-replace rule as UpdateWorkItemAttributeMap, applied to
        /// default values.
        /// </summary>
        public void AddToAtrributeToDefaultValueMap(String attributeId, Object attributeValue)
        {
            if (atrributeIdToDefaultValueMap.ContainsKey(attributeId))
            {
                atrributeIdToDefaultValueMap.Remove(attributeId);
            }
            atrributeIdToDefaultValueMap.Add(attributeId, attributeValue);
        }

        public object GetAtrributeDefaultValue(String attributeId)
        {
            if (atrributeIdToDefaultValueMap != null
                && atrributeIdToDefaultValueMap.ContainsKey(attributeId))
            {
                return atrributeIdToDefaultValueMap[attributeId];
            }
            return null;
        }

        public void ClearAllMapData()
        {
            workItemAttributeToValueMap.Clear();
            atrributeIdToDefaultValueMap.Clear();

        }


        /// <summary>
        /// Keeps the current attribute values and discards only the defaults.
        /// </summary>
        public void ClearMapDataForTypeChange()
        {
            atrributeIdToDefaultValueMap.Clear();
           
        }
        /// <summary>
        /// Returns true once any attribute has been stored, until ClearAllMapData runs.
        /// </summary>
        public bool AreAttributesFetchedEarlier()
        {
            return workItemAttributeToValueMap != null && workItemAttributeToValueMap.Count > 0;
        }
        
    }
}
