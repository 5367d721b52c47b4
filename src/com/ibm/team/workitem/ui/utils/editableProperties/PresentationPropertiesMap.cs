/*
 * Caches, per project area, the value lists offered for editable work item attributes, the states
 * and resolutions of each work item type, and each state's action values, all in public static
 * dictionaries shared across the process. FetchEditableProperties queries the server for the
 * editable attributes' values and stores them; FetchStateResolutionAndActionValues then reads the
 * cached workItemType list and, for each type, queries resolutions, states and each state's action
 * values. Every cache is keyed first by a string joining the repository URI and the project area's
 * item id. Add, AddStates and AddResolutions keep the first map stored for a project, while
 * AddActionValues merges new keys into it. Each fetch spreads a 5000-unit progress budget over its
 * server calls and icon lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.process.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using Attribute = com.ibm.team.workitem.ui.explorer.attributes.Attribute;

namespace com.ibm.team.workitem.ui.utils.editableProperties
{
    public static class PresentationPropertiesMap
    {
        /// <summary>
        /// Project key to attribute name to that attribute's selectable values, in the order the
        /// server returned them; GetId's result is a position in these lists.
        /// </summary>
        public static Dictionary<String, Dictionary<String, List<SelectionListItem>>> map = new Dictionary<String, Dictionary<String, List<SelectionListItem>>>();

        /// <summary>
        /// Project key to work item type label, not type id, to that type's states.
        /// </summary>
        public static Dictionary<String, Dictionary<String, List<State>>> typeToStatesMap = new Dictionary<String, Dictionary<String, List<State>>>();

        /// <summary>
        /// Project key to work item type label to the resolutions that type offers.
        /// </summary>
        public static Dictionary<String, Dictionary<String, List<Resolution>>> typeToResolutionMap = new Dictionary<String, Dictionary<String, List<Resolution>>>();

        /// <summary>
        /// Project key to a key made of type label followed by state label, to the action values
        /// offered in that state.
        /// </summary>
        public static Dictionary<String, Dictionary<String, List<Literal>>> stateToActionValuesMap = new Dictionary<String, Dictionary<String, List<Literal>>>();

        /// <summary>
        /// There is no separator, so the same item id on two repositories gives two separate keys.
        /// A null project area gives a null key, which makes the dictionary lookups below throw
        /// ArgumentNullException, so callers must pass a project area.
        /// </summary>
        private static String GetMapKeyString(ProjectAreaWorkingCopy projectArea)
        {
            if (projectArea != null)
            {
                return projectArea.Parent.ConnectionInfo.RepositoryURI + projectArea.DTO.ItemId;
            }
            return null;
        }

        /// <summary>
        /// The map is stored only when the project has none yet; a later call for the same project
        /// is ignored, so fetching again does not refresh the cache.
        /// </summary>
        public static void Add(ProjectAreaWorkingCopy projectArea, Dictionary<String, List<SelectionListItem>> propertyToValueListMap)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!map.ContainsKey(projectAreaKey))
            {
                map.Add(projectAreaKey, propertyToValueListMap);
            }
        }

        public static Dictionary<String, List<SelectionListItem>> GetPropertyToValueListMap(ProjectAreaWorkingCopy projectArea)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!map.ContainsKey(projectAreaKey))
            {
                return null;
            }
            return map[projectAreaKey];
        }

        /// <summary>
        /// Returns null when either the project or the attribute is missing. An attribute the
        /// server returned with no items yields an empty list rather than null.
        /// </summary>
        public static List<SelectionListItem> GetValueList(ProjectAreaWorkingCopy projectArea, String attributeId)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (map.ContainsKey(projectAreaKey))
            {
                Dictionary<String, List<SelectionListItem>> attrToListMap = map[projectAreaKey];
                if (attrToListMap.ContainsKey(attributeId))
                {
                    return attrToListMap[attributeId];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position in the attribute's value list of the first value whose label equals
        /// display, for example 2 when display matches the third value. When the project, attribute
        /// or label is not found it returns 0, the same number a match on the first value gives.
        /// </summary>
        public static int GetId(ProjectAreaWorkingCopy projectArea, String attributeId, String display)
        {
            Dictionary<String, List<SelectionListItem>> propertyToValueListMap = GetPropertyToValueListMap(projectArea);
            if (propertyToValueListMap != null && propertyToValueListMap.ContainsKey(attributeId))
            {
                List<SelectionListItem> valueList = propertyToValueListMap[attributeId];
                foreach (SelectionListItem item in valueList)
                {
                    if (item.Label.Equals(display))
                    {
                        int id = valueList.IndexOf(item);
                        return id;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Must run before FetchStateResolutionAndActionValues, which reads the workItemType list
        /// this stores. Of the 5000 units, 2000 go to the server query and 3000 are spread over the
        /// returned attribute sets.
        /// </summary>
        public static void FetchEditableProperties(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCH_EDITABLE_PROP_VALUES, 5000);
            try
            {
                WorkItemClient client = WorkItemClient.DefaultInstance;
                String[] attributesIds = GetAttributeList(projectArea);
                
                // GetAttributeList returns null when no attribute qualifies, and that null is
                // passed on as it is.
                WorkItemEditableProperties properties = client.GetWorkItemEditableProperties(projectArea, attributesIds, null, null, new SubProgressMonitor(monitor, 2000));
                
                Dictionary<String, List<SelectionListItem>> attrToListMap = new Dictionary<string, List<SelectionListItem>>();

                if (properties.AllValues != null && properties.AllValues.Length > 0)
                {
                    // Each attribute set gets an equal share of 3000 and each of its values an
                    // equal share of that: with 4 sets and 10 values in one, perAttr is 750 and
                    // perValue 75. Integer division drops remainders, so 7 sets get 428 each and
                    // 2996 in all.
                    int perAttr = 3000 / properties.AllValues.Length;
                    
                    foreach (UIItemSetDTO itemSet in properties.AllValues)
                    {
                        List<SelectionListItem> itemList = new List<SelectionListItem>();

                        // A set with no items still gets an entry, holding an empty list.
                        if (itemSet.UiItems != null && itemSet.UiItems.Length > 0)
                        {
                            int perValue = perAttr / itemSet.UiItems.Length;

                            foreach (UIItemDTO item in itemSet.UiItems)
                            {
                                System.Uri imageUri;
                                // Category and interval values use bundled images and report their
                                // share directly; any other value resolves its icon URL through
                                // ImageLocationFetcher with the share as a sub-monitor.
                                switch (item.ItemType)
                                {
                                    case "category":
                                        imageUri = WorkItemImagePool.GetImageUri("category_obj.gif", "Dialog/");
                                        monitor.Worked(perValue);
                                        break;
                                    case "interval":
                                        imageUri = WorkItemImagePool.GetImageUri("milestone_obj.gif", "Dialog/");
                                        monitor.Worked(perValue);
                                        break;
                                    default:
                                        imageUri = ImageLocationFetcher.GetImageLocation(item.IconUrl, projectArea.Parent, new SubProgressMonitor(monitor, perValue));
                                        break;
                                }
                                SelectionListItem sItem = new SelectionListItem(itemSet.AttributeName, item.Id, item.Label, imageUri, item.IsNullValue, null);

                                itemList.Add(sItem);
                            }
                        }
                        // Dictionary.Add throws ArgumentException if two sets share an attribute
                        // name.
                        attrToListMap.Add(itemSet.AttributeName, itemList);
                
                    }
                }

                ProgressMonitorUtil.CheckCancel(monitor);

                Add(projectArea, attrToListMap);
            }
            finally
            {
                // Runs when the fetch throws too, so the monitor begun above is closed on every
                // path.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Selects the attribute ids to ask the server about: enumerations, the internalTags,
        /// owner, internalState, internalResolution and workItemType ids, and attributes of type
        /// deliverable, category or interval. Each is kept only if bulk-editable and not already
        /// listed; the result is null, not an empty array, when none qualify.
        /// </summary>
        private static String[] GetAttributeList(ProjectAreaWorkingCopy projectArea)
        {
            List<String> listIds = new List<String>();
            List<Attribute> attributesList = AttributeFactory.DefaultInstance.GetAttributesList(projectArea);
            if (attributesList != null && attributesList.Count > 0)
            {
                foreach (Attribute attribute in attributesList)
                {
                    if (attribute.IsEnumeration || attribute.Id.Equals("internalTags") || attribute.Id.Equals("owner") || attribute.Id.Equals("internalState") || attribute.Id.Equals("internalResolution") || attribute.Id.Equals("workItemType") || attribute.Type.Equals("deliverable") || attribute.Type.Equals("category") || attribute.Type.Equals("interval"))
                    {
                       if(!listIds.Contains(attribute.Id) && attribute.IsBulkEditable) {
                            listIds.Add(attribute.Id);
                       }
                    }
                }
            }
            if (listIds.Count > 0)
            {
                return listIds.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// As with Add, the first map stored for a project stays and later ones are ignored.
        /// </summary>
        public static void AddStates(ProjectAreaWorkingCopy projectArea, Dictionary<String, List<State>> typeIdToStatesMap)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!typeToStatesMap.ContainsKey(projectAreaKey))
            {
                typeToStatesMap.Add(projectAreaKey, typeIdToStatesMap);
            }
        }

        public static void AddResolutions(ProjectAreaWorkingCopy projectArea, Dictionary<String, List<Resolution>> typeIdToResolutionMap)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!typeToResolutionMap.ContainsKey(projectAreaKey))
            {
                typeToResolutionMap.Add(projectAreaKey, typeIdToResolutionMap);
            }
        }

        /// <summary>
        /// Unlike AddStates and AddResolutions, this merges: the first call stores the given
        /// dictionary itself, and later calls add only keys not yet present, leaving existing lists
        /// unchanged. FetchStateAndActions calls it once per work item type, so every type's
        /// entries end up in the project's single map.
        /// </summary>
        public static void AddActionValues(ProjectAreaWorkingCopy projectArea, Dictionary<String, List<Literal>> stateIdToActionValuesMap)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!stateToActionValuesMap.ContainsKey(projectAreaKey))
            {
                stateToActionValuesMap.Add(projectAreaKey, stateIdToActionValuesMap);
            }
            else
            {
                Dictionary<String, List<Literal>> actionValuesMap = stateToActionValuesMap[projectAreaKey];
                
                foreach (String stateId in stateIdToActionValuesMap.Keys)
                {
                    if (!actionValuesMap.ContainsKey(stateId))
                    {
                        actionValuesMap.Add(stateId, stateIdToActionValuesMap[stateId]);
                    }
                }
            }
        }

        public static Dictionary<String, List<State>> GetTypeToStatesMap(ProjectAreaWorkingCopy projectArea)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!typeToStatesMap.ContainsKey(projectAreaKey))
            {
                return null;
            }
            return typeToStatesMap[projectAreaKey];
        }

        public static Dictionary<String, List<Resolution>> GetTypeToResolutionMap(ProjectAreaWorkingCopy projectArea)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!typeToResolutionMap.ContainsKey(projectAreaKey))
            {
                return null;
            }
            return typeToResolutionMap[projectAreaKey];
        }

        public static Dictionary<String, List<Literal>> GetStateToActionValuesMap(ProjectAreaWorkingCopy projectArea)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (!stateToActionValuesMap.ContainsKey(projectAreaKey))
            {
                return null;
            }
            return stateToActionValuesMap[projectAreaKey];
        }

        /// <summary>
        /// Entries stored by FetchStateResolutionAndActionValues are keyed by type label, so typeId
        /// has to be the type's label to match them.
        /// </summary>
        public static List<State> GetStates(ProjectAreaWorkingCopy projectArea, String typeId)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (typeToStatesMap.ContainsKey(projectAreaKey))
            {
                Dictionary<String, List<State>> stateMap = typeToStatesMap[projectAreaKey];
                if (stateMap.ContainsKey(typeId))
                {
                    return stateMap[typeId];
                }
            }
            return null;
        }

        /// <summary>
        /// Entries stored by FetchStateAndActions are keyed by type label followed by state label,
        /// so stateId has to take that form to match; a null stateId gives null.
        /// </summary>
        public static List<Literal> GetActionValues(ProjectAreaWorkingCopy projectArea, String stateId)
        {
            String projectAreaKey = GetMapKeyString(projectArea);
            if (typeToStatesMap.ContainsKey(projectAreaKey))
            {
                Dictionary<String, List<Literal>> actionValueMap = stateToActionValuesMap[projectAreaKey];
                if (stateId != null && actionValueMap.ContainsKey(stateId))
                {
                    return actionValueMap[stateId];
                }
            }
            return null;
        }

        /// <summary>
        /// Without a cached workItemType value list, or with an empty one, nothing is fetched or
        /// stored. Of the 5000 units, 1000 are shared across types for resolutions and 4000 for
        /// states and action values.
        /// </summary>
        public static void FetchStateResolutionAndActionValues(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCH_STATE_AND_ACTION_VALUES, 5000);
            try
            {
                List<SelectionListItem> types = GetValueList(projectArea, "workItemType");
                if (types != null && types.Count > 0)
                {
                    int typesCount = types.Count;
                    // These locals hide the static fields of the same name; the static caches
                    // change only through AddResolutions and AddStates below, after every type has
                    // been fetched.
                    Dictionary<String, List<Resolution>> typeToResolutionMap = new Dictionary<String, List<Resolution>>();
                    Dictionary<String, List<State>> typeToStatesMap = new Dictionary<String, List<State>>();
                    foreach (SelectionListItem type in types)
                    {
                        List<Resolution> resolutionList = FetchResolutions(type.Id, typesCount, projectArea, monitor);
                        // Both maps are keyed by type label, so two types with the same label make
                        // Add throw ArgumentException.
                        typeToResolutionMap.Add(type.Label, resolutionList);
                        ProgressMonitorUtil.CheckCancel(monitor);
                        List<State> stateList = FetchStateAndActions(type, typesCount, projectArea, monitor);
                        typeToStatesMap.Add(type.Label, stateList);
                        ProgressMonitorUtil.CheckCancel(monitor);
                        
                    }

                    AddResolutions(projectArea, typeToResolutionMap);
                    AddStates(projectArea, typeToStatesMap);
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private static List<Resolution> FetchResolutions(String typeId, int typesCount, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {

            List<Resolution> resolutionList = new List<Resolution>();
            WorkItemClient client = WorkItemClient.DefaultInstance;
            int allocatedWork = 1000;
            // typesCount is positive here because the caller only calls with a non-empty list.
            // Half of this type's share covers the server query and half the icon lookups: with 4
            // types perType is 250, the query gets 125 and 5 resolutions get 25 each.
            int perType = allocatedWork / typesCount;
            UIItemDTO[] resolutions = client.GetValues(projectArea, typeId, "internalResolution",
                                    null, null, null, null, new SubProgressMonitor(monitor, perType/2)); 
            
            ProgressMonitorUtil.CheckCancel(monitor);
            if (resolutions != null && resolutions.Length > 0)
            {
                int perResolution = perType / 2 / resolutions.Length;
                foreach (UIItemDTO resolution in resolutions)
                {
                    System.Uri iconUrl = ImageLocationFetcher.GetImageLocation(resolution.IconUrl, projectArea.Parent, new SubProgressMonitor(monitor, perResolution));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    Resolution resolutionObj = new Resolution(resolution.Id, resolution.Label, iconUrl, projectArea);
                    resolutionList.Add(resolutionObj);
                }
            }
            else
            {
                // With no resolutions, perType is reported directly on the parent monitor in place
                // of the icon lookups.
                monitor.Worked(perType);
            }
            
            return resolutionList;
        }

        private static List<State> FetchStateAndActions(SelectionListItem type, int typesCount, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Each type's share goes one quarter to the states query and three quarters to
            // per-state work: with 2 types, perType is 2000, forStates 500 and forActionValues
            // 1500.
            int allocatedWork = 4000;
            int perType = allocatedWork / typesCount;
            int forStates = perType / 4;
            int forActionValues = forStates * 3; 
  
            Dictionary<String, List<Literal>> stateIdToActionValuesMap = new Dictionary<String, List<Literal>>();
            
            WorkItemClient client = WorkItemClient.DefaultInstance;
            UIItemDTO[] states = client.GetValues(projectArea, type.Id, "internalState", 
                             null, null, null, null, new SubProgressMonitor(monitor, forStates));
            ProgressMonitorUtil.CheckCancel(monitor);
            List<State> stateList = new List<State>();
            if (states != null && states.Length > 0)
            {
                // Each state's share is split into three equal parts: its icon, its action value
                // query, and the icons of its actions. With 3 states, perState is 500 and forIcon
                // 166.
                int perState = forActionValues / states.Length;
                int forIcon = perState / 3;
                foreach (UIItemDTO state in states)
                {
                    System.Uri iconUrl = ImageLocationFetcher.GetImageLocation(state.IconUrl, projectArea.Parent, new SubProgressMonitor(monitor, forIcon));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    State stateObj = new State(state.Id, state.Label, iconUrl, projectArea);
                    stateList.Add(stateObj);
                    // Action values are queried per state by passing state.Id where the other
                    // queries pass null.
                    UIItemDTO[] actionValues = client.GetValues(projectArea, type.Id, "actionValues",
                             null, null, state.Id, null, new SubProgressMonitor(monitor, forIcon));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    List<Literal> actionValueList = new List<Literal>();
                    
                    if (actionValues != null && actionValues.Length > 0)
                    {
                        // The third part is shared among the actions, so 4 actions get 41 each;
                        // with no actions it is reported at once below.
                        int perAction = forIcon / actionValues.Length;
                        foreach (UIItemDTO actionValue in actionValues)
                        {
                            System.Uri actionIconUrl = ImageLocationFetcher.GetImageLocation(actionValue.IconUrl, projectArea.Parent, new SubProgressMonitor(monitor, perAction));
                            ProgressMonitorUtil.CheckCancel(monitor);
                            Literal actionValueObj = new Literal(actionValue.Id, "actionValues", actionValue.Label, actionIconUrl, projectArea);
                            actionValueList.Add(actionValueObj);
                        }
                    }
                    else
                    {
                        monitor.Worked(forIcon);
                    }
                    // The entry is keyed by type label plus state label. A later state with the
                    // same label keeps the first state's list.
                    string key = type.Label + state.Label;
                    if (!stateIdToActionValuesMap.ContainsKey(key))
                    {
                        stateIdToActionValuesMap.Add(key, actionValueList);
                    }
                }
            }
            else
            {
                monitor.Worked(forActionValues);
            }

            // This merge runs for every type before FetchStateResolutionAndActionValues stores any
            // states.
            AddActionValues(projectArea, stateIdToActionValuesMap);

            return stateList;
        }

        
    }
}
