using System;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.workitemhistory.events;

namespace com.ibm.team.workitem.ui.editors.tabcontrols
{
    /// <summary>
    /// A page of the work item editor that hosts attribute widgets. The widgets read the work item
    /// through it and hand it the values to save.
    /// </summary>
    public interface IWorkItemEditorTab
    {
        /// <summary>
        /// The work item the editor shows.
        /// </summary>
        OpenWorkItemEditorData GetEditorData();

        /// <summary>
        /// Marks the page as changed.
        /// </summary>
        void SetPageDirty(EventArgs e);

        /// <summary>
        /// Sets the value to save for an attribute; the last value for a key wins.
        /// </summary>
        void UpdateSaveAttributeData(string key, string value);

        /// <summary>
        /// Adds a link change to save.
        /// </summary>
        void UpdateSaveLinksData(string saveData);

        /// <summary>
        /// Adds an approval change to save.
        /// </summary>
        void UpdateSaveApprovalData(string saveData);

        /// <summary>
        /// Tells the widgets of the page that an attribute value changed.
        /// </summary>
        WorkItemAttributePropertyChangedEventMediator PropertyValueChangedEventMediator { get; }

        /// <summary>
        /// Runs the dependency of a target attribute on a changed source attribute.
        /// </summary>
        void ExecuteEvent(String sourceId, String targetId, String newValue, int index);

        /// <summary>
        /// Brings the page that hosts the given presentation to the front.
        /// </summary>
        void FocusOnTabWithPresentation(String presentationId);
    }
}
