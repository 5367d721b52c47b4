/*
 * Caches, per project area, the list of attribute descriptions fetched from the query editor
 * service, behind one shared instance. Resolve must run for an area before GetAttributesList or
 * GetAttribute return anything. It fetches the attribute tree once, turns each AttributeDTO child
 * into an Attribute, and stores the list under a key built from the repository URI and the area's
 * item id. FetchValues and HasStateValuesretrievedforProjectArea work on
 * PresentationPropertiesMap, not on this cache.
 */
#region Using directives

using com.ibm.team.process.common;
using com.ibm.team.foundation.core.operationrunner;
using System.Collections.Generic;
using System;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils.editableProperties;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.query.rest.dto;
#endregion

namespace com.ibm.team.workitem.ui.explorer.attributes
{

    public class AttributeFactory
    {

        /// <summary>
        /// Created once in the static constructor and exposed through DefaultInstance, so every
        /// caller shares the same cache.
        /// </summary>
        private static readonly AttributeFactory instance;
        /// <summary>
        /// Keyed by GetMapKeyString. An area absent from it has not been resolved, or its attribute
        /// tree came back empty.
        /// </summary>
        private readonly Dictionary<String, List<Attribute>> projectAreaToAttributesMap;

        private AttributeFactory()
        {
            this.projectAreaToAttributesMap = new Dictionary<String, List<Attribute>>();
        }

        static AttributeFactory()
        {
            if (instance == null)
            {
                instance = new AttributeFactory();
            }
        }

        public static AttributeFactory DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        private static String GetMapKeyString(ProjectAreaWorkingCopy projectArea)
        {
            // Concatenates the URI and item id with no separator. A null area gives a null key,
            // which IsKnownProjectArea treats as unknown.
            return projectArea != null ? projectArea.Parent.ConnectionInfo.RepositoryURI + projectArea.DTO.ItemId : null;
        }

        public bool IsKnownProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            String pKey = GetMapKeyString(projectArea);
            if (projectAreaToAttributesMap != null && pKey != null && projectAreaToAttributesMap.ContainsKey(pKey))
                return true;
            return false;
        }

        public bool HasStateValuesretrievedforProjectArea(ProjectAreaWorkingCopy projectArea)
        {
            if (PresentationPropertiesMap.GetStateToActionValuesMap(projectArea) != null)
                return true;
            return false;
        }

        public void Resolve(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTES, 100);
            try
            {
                // An area already cached is not fetched again, and the full 100 units are reported
                // at once.
                if (IsKnownProjectArea(projectArea))
                {
                    monitor.Worked(100);
                    return;
                }

                //fetch Attribute Info
                TreeDTO AttributeTree = QueryEditorClient.DefaultInstance.GetAttributeTree(projectArea, monitor);
                ProgressMonitorUtil.CheckCancel(monitor);
                // A null or childless tree stores nothing, so a later Resolve call for the same
                // area fetches again.
                if (AttributeTree != null && AttributeTree.Children != null && AttributeTree.Children.Length > 0)
                {
                    List<Attribute> attributes = new List<Attribute>();
                    foreach (TreeDTO _t in AttributeTree.Children)
                    {
                        // Children whose Item is not an AttributeDTO are skipped, so the list can
                        // be shorter than Children.
                        if (_t.Item != null && _t.Item is AttributeDTO)
                        {
                            AttributeDTO obj = (AttributeDTO)_t.Item;
                            Attribute returnValue = new Attribute(obj.Id, obj.AttributeTypeId, obj.Label, obj.IsBulkEditable);
                            returnValue.IsListAttributeType = obj.IsMultiValued;
                            returnValue.IsEnumeration = obj.IsEnumeration;
                            returnValue.IsLink = obj.IsLink;
                            attributes.Add(returnValue);
                        }
                    }
                    {
                        String pKey = GetMapKeyString(projectArea);
                        // Dictionary.Add throws on an existing key. The IsKnownProjectArea check
                        // at the start is what keeps the key absent on this path.
                        projectAreaToAttributesMap.Add(pKey, attributes);
                    }
                }
            }
            finally
            {
                // Runs on the early return and when CheckCancel or the fetch throws.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        public void FetchValues(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCH_EDITABLE_PROP_VALUES, 5000);
            try
            {
                // All 5000 units go to the sub-monitor. This class keeps no state from the call.
                PresentationPropertiesMap.FetchEditableProperties(projectArea, new SubProgressMonitor(monitor, 5000));
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Returns the cached list itself, so callers that zenvonor change the cache. Null means
        /// the area has not been resolved.
        /// </summary>
        public List<Attribute> GetAttributesList(ProjectAreaWorkingCopy projectArea)
        {
            if (projectAreaToAttributesMap != null && IsKnownProjectArea(projectArea))
            {
                String pKey = GetMapKeyString(projectArea);
                return projectAreaToAttributesMap[pKey] as List<Attribute>;
            }
            return null;
        }

        public Attribute GetAttribute(ProjectAreaWorkingCopy projectArea, String attributeId)
        {
            if (projectAreaToAttributesMap != null && IsKnownProjectArea(projectArea))
            {
                String pKey = GetMapKeyString(projectArea);
                List<Attribute> attributes = projectAreaToAttributesMap[pKey];

                foreach (Attribute attribute in attributes)
                {
                    // Returns the first match in list order. Asking for "action" also matches an
                    // attribute with Id "internalState", so if that one comes first in the list it
                    // is returned instead of one with Id "action".
                    if (attribute.Id.Equals(attributeId))
                    {
                        return attribute;
                    }
                    else if (attributeId.Equals("action") && attribute.Id.Equals("internalState"))
                    {
                        return attribute;
                    }
                }
            }
            // Null both for an area that is not resolved and for an id with no match.
            return null;
        }

    }
}
