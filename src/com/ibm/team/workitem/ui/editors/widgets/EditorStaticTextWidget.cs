/*
 * Shows a fixed piece of text taken from the attribute's configuration rather than from the work
 * item's value, so there is nothing to edit or save. SetWidgetDataContext marks the widget as
 * having a value, and SetWidgetCurrentValue fills the text block and clears that mark again when
 * the configured text is empty. The event, modified-value and save hooks are empty.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.service;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.editors.presentation;
namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorStaticTextWidget.xaml
    /// </summary>
    public partial class EditorStaticTextWidget : UserControl, IWorkItemEditorWidget
    {
		public EditorStaticTextWidget()
        {
            this.InitializeComponent();
        }
		public void SubscribeToEvents()
        {
        }

        public void UnSubscribeToEvents()
        {
        }

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public System.Windows.Controls.TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute { get; set; }

        public System.Windows.Controls.TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // The value counts as valid only when the text block exists and holds something
                // other than whitespace, so configured text of only spaces counts as no value.
                return this.WidgetTextBlock != null && !string.IsNullOrWhiteSpace(this.WidgetTextBlock.Text);
            }
        }

        public bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            // Call order matters: SetWidgetCurrentValue may clear this flag for empty text, and
            // calling this method afterwards would set it back to true.
            IsValueSet = true;
        }

        public virtual void SetWidgetCurrentValue(object value)
        {
            // The value argument is ignored and the text comes from
            // ControlAttribute.StaticTextProperty, so ControlAttribute must be assigned before
            // this call.
            this.WidgetTextBlock.Text = ControlAttribute.StaticTextProperty;
            this.WidgetTextBlock.TextWrapping = TextWrapping.Wrap;
            if (string.IsNullOrEmpty(ControlAttribute.StaticTextProperty))
            {
                IsValueSet = false;
            }
        }

        public void SetWidgetModifiedValue(object context)
        {
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        public void CleanUp()
        {
            // Both this call and the method it calls are empty, so cleanup has no effect here.
            UnSubscribeToEvents();
        }
    }
}
