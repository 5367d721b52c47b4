using System;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// A control that shows and edits one attribute of a work item on an editor page.
    /// </summary>
    public interface IWorkItemEditorWidget
    {
        /// <summary>
        /// The page that hosts the widget.
        /// </summary>
        IWorkItemEditorTab EditorTab { get; set; }

        string AttributeIdentifier { get; set; }

        string WidgetIdentifier { get; set; }

        bool IsModified { get; set; }

        bool IsValueSet { get; set; }

        /// <summary>
        /// The label shown for the widget.
        /// </summary>
        TextBlock LabelContainer { get; set; }

        DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Where the widget shows its messages.
        /// </summary>
        TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Whether the widget holds a value (checked for required attributes).
        /// </summary>
        bool HasValidValue { get; }

        bool IsLabelOrientationHorizontal();

        bool HasIconDisplay();

        void SetWidgetDataContext(Object context);

        void SetWidgetCurrentValue(Object context);

        void SetWidgetModifiedValue(Object context);

        /// <summary>
        /// Hands the widget's value to the page for saving.
        /// </summary>
        void UpdateSaveDataInEditorTab();

        void CleanUp();
    }
}
