/*
 * Builds the attribute widgets for the lightweight editor and collects what they report for
 * saving. CreateLayout asks the presentation for the attribute list of the project area and work
 * item type, builds a grid of section controls, then gives each widget its data context, default
 * value, visibility and required marker. FetchSaveDataFromWidgets asks every widget to report, and
 * the widgets call back into the UpdateSave methods. The GetSave methods then hand out copies of
 * what was gathered. Widgets are found by walking two levels of grid children. Many tab interface
 * members do nothing here, and GetTabLabel returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.editors.widgets;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.editors.lightweighteditor
{
    /// <summary>
    /// A controller for a LightWeight WorkItem Editor tab.
    /// </summary>
    public class LightWeightWorkitemViewController : IWorkItemEditorTab
    {
        /// <summary>
        /// A delegate to be invoked when the value of the attribute editing control changes.
        /// </summary>
        public delegate void AttributeValueChangedDelegate();

        /// <summary>
        /// Shared by layout building, widget setup and GetEditorData.
        /// </summary>
        private readonly OpenWorkItemEditorData data;

        /// <summary>
        /// Stays null until CreateLayout succeeds. While null, GetWidgetsInPage yields an empty
        /// list, so every widget loop does nothing.
        /// </summary>
        private Grid parentGrid;

        /// <summary>
        /// Holds one value per key, and the last write wins. The link and approval lists hold
        /// distinct non-empty entries; an entry that is reported again moves to the end.
        /// </summary>
        private readonly Dictionary<string, string> attributeSaveData;
        private readonly List<string> attributeLinkData;
        private readonly List<string> attributeApprovalData;

        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Filled through the out parameter of CreateSectionControls, so it is null before
        /// CreateLayout runs or when no attribute list exists.
        /// </summary>
        private List<IWorkItemEditorWidget> mandatoryAttributes;
        public List<IWorkItemEditorWidget> MandatoryAttributes
        {
            get
            {
                return mandatoryAttributes;
            }
        }
        /// <summary>
        /// The handler invoked when an attribute value changes.
        /// </summary>
        public AttributeValueChangedDelegate AttributeValueChangedHandler;


        public LightWeightWorkitemViewController(OpenWorkItemEditorData data)
        {
            this.data = data;
            PropertyValueChangedEventMediator = new WorkItemAttributePropertyChangedEventMediator();

            attributeSaveData = new Dictionary<string, string>();
            attributeLinkData = new List<string>();
            attributeApprovalData = new List<string>();
        }

        /// <summary>
        /// Creates the UI layout for the editor tab
        /// </summary>
        /// <returns>A Framework Element of Grid with all the controls laid out.</returns>
        public FrameworkElement CreateLayout()
        {
            // A null list means no grid is built, and CreateLayout returns null.
            List<DetailsAttribute> unorderedDetails = LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributesListForProjectArea(data.ProjectArea, data.TypeId);
            if(unorderedDetails!=null)
            {
                // The whole list is laid out, since its own count is passed.
                // hasUnsupportedControls is set by reference here and is exposed later through
                // HasUnsupportedControls.
                parentGrid = LightWeightEditorUtil.CreateSectionControls(null, false, unorderedDetails, unorderedDetails.Count, false, ref hasUnsupportedControls, data, MessageBoard, out mandatoryAttributes);
                // This must run after parentGrid is assigned, because widget discovery walks that
                // grid.
                UpdateControlsWithEditInfo();
                return parentGrid;
            }
            return null;
        }

        private void UpdateControlsWithEditInfo()
        {
            List<IWorkItemEditorWidget> controlsInPage = GetWidgetsInPage();

            foreach (IWorkItemEditorWidget widget in controlsInPage)
            {
                SetWidgetContext(widget);
            }
        }

        private void SetWidgetContext(IWorkItemEditorWidget widget)
        {
            if (widget != null)
            {
                // Setting EditorTab lets the widget call back into the UpdateSave methods and
                // SetPageDirty on this controller.
                widget.EditorTab = this;

                TextBlock label = widget.LabelContainer;

                // The data context is the editable property map when the attribute has one;
                // otherwise it is the attribute's plain value.
                object dataContextValue = GetDefaultDataContextforAttribute(widget.AttributeIdentifier);

                widget.SetWidgetDataContext(dataContextValue);
                // The current value is the attribute's default. Because it is set before the
                // hide-if-empty check below, a default counts as a set value.
                widget.SetWidgetCurrentValue( GetCurrentValue(widget.AttributeIdentifier, true));

                // Ignore the label if its tag belongs to another attribute
                if (label != null && label.Tag != null)
                {
                    string labelIdentifier = label.Tag as string;
                    // A label with a null tag is kept. A label whose tag is empty or names another
                    // attribute is left untouched from here on.
                    if (String.IsNullOrEmpty(labelIdentifier) || !labelIdentifier.Equals(widget.AttributeIdentifier)) 
                    {
                        label = null;
                    }
                }

                // If the control is to be hidden. Simply dont display the control at all
                if (widget.ControlAttribute.DisplayVisibility)
                {
                    // Hide the control + label if "Hide if empty" is set.
                    if (widget.ControlAttribute.HideIfEmpty && (!widget.IsValueSet))
                    {
                        if (label != null)
                        {
                            label.Visibility = Visibility.Collapsed;
                        }
                        // Only widgets that are UserControls can be collapsed; other widget types
                        // stay visible.
                        if (widget is UserControl)
                        {
                            (widget as UserControl).Visibility = Visibility.Collapsed;
                        }                        
                    }

                    // Set the "*" for fields that are required
                    if (data.IsRequiredProperty(widget.AttributeIdentifier) && label != null)
                    {
                        string labelText = label.Text;
                        if (!String.IsNullOrEmpty(labelText) && !labelText.EndsWith(" * "))
                        {
                            label.Text = labelText + " * ";
                        }
                    }
                }
                else
                {
                    // remove the label
                    if (label != null)
                    {
                        label.Visibility = Visibility.Collapsed;
                    }
                    if (widget is UserControl)
                    {
                        (widget as UserControl).Visibility = Visibility.Collapsed;
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns the attribute's default value from the editor data.
        /// </summary>
        private object GetCurrentValue(String identifier, Boolean newFlag)
        {
            return data.GetAtrributeDefaultValue(identifier);
        }

        /// <summary>
        /// Retrieves the data context for an attribute value control. 
        /// Based on the attribute identifier
        /// </summary>
        private object GetDefaultDataContextforAttribute(string id)
        {
            // The editable property map is preferred over the plain attribute value.
            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] editablePropertyMap = data.GetWorkItemEditablePropertiesMap(id);
            if (editablePropertyMap != null)
            {
                return editablePropertyMap;                
            }
            else
            {
                return data.GetworkItemAttributeValue(id);
            }
        }

        /// <summary>
        /// Returns a list of attribute controls in the page Grid
        /// </summary>
        private List<IWorkItemEditorWidget> GetWidgetsInPage()
        {
            List<IWorkItemEditorWidget> controlList = new List<IWorkItemEditorWidget>();
            if (parentGrid != null)
            {
                // Only grandchildren are inspected: widgets placed directly inside a child grid
                // are found, while deeper ones and direct children of parentGrid are not.
                foreach (object child in parentGrid.Children)
                {
                    Grid mainGrid = child as Grid;
                    if (mainGrid != null && mainGrid.Children.Count > 0)
                    {
                        foreach (object mainGridChild in mainGrid.Children)
                        {
                            if (mainGridChild is IWorkItemEditorWidget)
                            {
                                controlList.Add(mainGridChild as IWorkItemEditorWidget);
                            }
                        }
                    }
                }
            }
            return controlList;
        }

        public void InitializeTab(OpenWorkItemEditorData data)
        {
        }

        public void UpdateTabContents(OpenWorkItemEditorData data)
        {
        }

        public void UpdatePresentationContents(EditorTabPresentationAttribute tabPresentationAttribute)
        {
        }
        /// <summary>
        /// Asks each editor control to hand its save data to the editor tab
        /// </summary>
        public void FetchSaveDataFromWidgets()
        {
            List<IWorkItemEditorWidget> controlsInPage = GetWidgetsInPage();

            foreach (IWorkItemEditorWidget widget in controlsInPage)
            {
                // Each widget reports by calling back into the UpdateSave methods on this
                // controller.
                widget.UpdateSaveDataInEditorTab();
            }
        }
        /// <summary>
        /// Provides the data to be saved for attributes
        /// </summary>
        public bool GetSaveAttributeData(out Dictionary<string, string> returnData)
        {            
            // Callers get a copy, so changing it does not touch the stored data. When nothing was
            // stored, returnData is null and the method returns false.
            if (attributeSaveData.Count > 0)
            {
                returnData = new Dictionary<string, string>();
                Dictionary<string, string>.KeyCollection keyCollection = attributeSaveData.Keys;
                foreach (string key in keyCollection)
                {
                    returnData.Add(key, attributeSaveData[key]);
                }
                return true;
            }
            returnData = null;
            return false;
        }

        /// <summary>
        /// Provides the data to be saved for links
        /// </summary>
        public bool GetSaveLinkData(out string[] returnData)
        {
            // Copies the entries into a new array in list order. An empty list yields null and
            // false.
            if (attributeLinkData.Count > 0)
            {
                int count = 0;
                returnData = new string[attributeLinkData.Count];

                foreach (string data in attributeLinkData)
                {
                    returnData[count++] = data;
                }
                return true;
            }
            returnData = null;
            return false;
        }

        /// <summary>
        /// Provides the data to be saved for approvals
        /// </summary>
        public bool GetSaveApprovalData(out string[] returnData)
        {
            // Works like GetSaveLinkData, but for approval entries.
            if (attributeApprovalData.Count > 0)
            {
                int count = 0;
                returnData = new string[attributeApprovalData.Count];

                foreach (string data in attributeApprovalData)
                {
                    returnData[count++] = data;
                }
                return true;
            }
            returnData = null;
            return false;
        }

        /// <summary>
        /// Updates the data related to save on the Attribute Tab
        /// </summary>
        public void UpdateSaveAttributeData(string key, string value)
        {
            // Remove followed by Add replaces any earlier value for the key, so a duplicate key
            // never throws.
            if (attributeSaveData.ContainsKey(key))
            {
                attributeSaveData.Remove(key);
            }
            attributeSaveData.Add(key, value);
        }

        /// <summary>
        /// Updates the data related to save on the Link Tab
        /// </summary>
        public void UpdateSaveLinksData(string saveData)
        {
            // Null or empty data is ignored. A repeated entry is removed and appended again, so it
            // moves to the end.
            if (!string.IsNullOrEmpty(saveData))
            {
                if (attributeLinkData.Contains(saveData))
                {
                    attributeLinkData.Remove(saveData);
                }
                attributeLinkData.Add(saveData);
            }
        }

        /// <summary>
        /// Updates the data related to save on the Approval Tab
        /// </summary>
        public void UpdateSaveApprovalData(string saveData)
        {
            // Uses the same rules as UpdateSaveLinksData: empty input is ignored and duplicates
            // move to the end.
            if (!string.IsNullOrEmpty(saveData))
            {
                if (attributeApprovalData.Contains(saveData))
                {
                    attributeApprovalData.Remove(saveData);
                }
                attributeApprovalData.Add(saveData);
            }
        }

        public OpenWorkItemEditorData GetEditorData() 
        {
            return data;
        }

        /// <summary>
        /// The event argument is not used; the method only notifies the registered handler, if
        /// there is one.
        /// </summary>
        public void SetPageDirty(EventArgs e)
        {
            // invoke the callback
            if (AttributeValueChangedHandler != null)
                AttributeValueChangedHandler();
        }
        /// <summary>
        /// Returning false means this tab is never hidden.
        /// </summary>
        public bool IsHideTabTrue()
        {
            return false;
        }
        /// <summary>
        /// Gives each widget found in the grid its own clean-up call.
        /// </summary>
        public void CleanUp()
        {
            List<IWorkItemEditorWidget> controlsInPage = GetWidgetsInPage();

            foreach (IWorkItemEditorWidget widget in controlsInPage)
            {
                widget.CleanUp();
            }
        }
        public void ExecuteEvent(String sourceId, String targetId, String newValue, int index)
        {
        }

        public Boolean HasUnsupportedControls { get { return hasUnsupportedControls; } }
        private Boolean hasUnsupportedControls;

        public WorkItemAttributePropertyChangedEventMediator PropertyValueChangedEventMediator { get; private set; }

        public void DisableEditorTab()
        {            
        }
        public void EnableEditorTab()
        {
        }
        public void Focustab()
        {
        }
        /// <returns>TRUE if the given presentation is hosted by this editor tab.</returns>
        public Boolean IsHostingPresentation(String presentationId)
        {
            // Returns true for any presentation id.
            return true;
        }
        public void FocusOnTabWithPresentation(String presentationId)
        {
        }
        /// <summary>
        /// Returns null which means this editor has no tab label.
        /// </summary>
        public String GetTabLabel()
        {
            return null;
        }
        public void ModifyAttributeValuesInTab(Dictionary<String, Object> attributeMap)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "OverViewTab: Entering ModifyAttributeValuesInTab");
            // A null or empty map returns at once, before the grid is walked.
            if (attributeMap == null || attributeMap.Count <= 0)
            {
                return;
            }
            List<IWorkItemEditorWidget> controlsInPage = GetWidgetsInPage();

            foreach (IWorkItemEditorWidget widget in controlsInPage)
            {
                // Widgets whose identifier is not in the map keep their values, and map keys with
                // no matching widget are ignored.
                if (attributeMap.ContainsKey(widget.AttributeIdentifier))
                {
                    widget.SetWidgetModifiedValue(attributeMap[widget.AttributeIdentifier]);
                }
            }
        }

        public void UpdateMandatoryFieldIndicator(String[] attributeIdentifiers)
        {
        }
    }
}
