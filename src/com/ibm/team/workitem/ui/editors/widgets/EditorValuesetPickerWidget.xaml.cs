/*
 * Shows one attribute value as read-only text. The value is chosen through ValuesetPickerDialog or
 * cleared with the delete image. IsModified records user changes so that UpdateSaveDataInEditorTab
 * writes the text back to the editor tab.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.valuesetPicker;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.openworkitem;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorValuesetPickerWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorValuesetPickerWidget()
        {
            this.InitializeComponent();
        }

        #region IWorkItemEditorWidget Members

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer { get; set; }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // Text that is empty or only whitespace counts as having no value.
                return !String.IsNullOrWhiteSpace(ItemTextBox.Text);
            }
        }

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// The context is ignored. Text is cleared and IsValueSet is reset until a current value
        /// arrives.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            ItemTextBox.Text = String.Empty;
            this.IsValueSet = false;
        }

        /// <summary>
        /// Empty content keeps the existing text and IsValueSet. IsModified is cleared in both
        /// cases.
        /// </summary>
        public virtual void SetWidgetCurrentValue(object context)
        {
            ContentDTO value = context as ContentDTO;

            if (value != null && !String.IsNullOrEmpty(value.Content))
            {
                ItemTextBox.Text = value.Content;
                this.IsValueSet = true;
            }

            this.IsModified = false;
        }

        /// <summary>
        /// Unlike SetWidgetCurrentValue, a non-empty value here marks the widget modified and
        /// dirties the page, so it is saved. Empty content changes nothing.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            ContentDTO value = context as ContentDTO;

            if (value != null && !String.IsNullOrEmpty(value.Content))
            {
                ItemTextBox.Text = value.Content;
                this.IsValueSet = true;
                this.IsModified = true;
                EditorTab.SetPageDirty(new EventArgs());
            }
        }

        /// <summary>
        /// Saves the displayed text, which after a dialog pick is the selected label.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, ItemTextBox.Text);
                this.IsModified = false;
            }
        }

        /// <summary>
        /// No event handlers are attached in this class, so there is nothing to detach.
        /// </summary>
        public void CleanUp()
        {

        }

        #endregion

        /// <summary>
        /// A new work item opens the dialog without an item id; a saved one passes its ItemId. The
        /// type identifier object is preferred over the plain TypeId.
        /// </summary>
        private void EditImage_Click(object sender, RoutedEventArgs e)
        {
            var editorData = this.EditorTab.GetEditorData();
            if (editorData == null)
                return;

            var typeId = editorData.Type != null ? editorData.Type.Identifier : editorData.TypeId;
            ValuesetPickerDialog dialog;
            if (editorData.IsNewFlagOn)
            {
                dialog = new ValuesetPickerDialog(this, this.ControlAttribute.Label,
                    this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea, typeId,
                    null);
            }
            else
            {
                dialog = new ValuesetPickerDialog(this, this.ControlAttribute.Label,
                    this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea,
                    typeId,
                    editorData.ItemId);
            }

            WPFUtil.ShowModalDialog(dialog);

            bool? result = dialog.DialogResult;
            // Only a true DialogResult applies the label. False or null leaves the text and the
            // modified state unchanged.
            if (result.GetValueOrDefault() && result.HasValue)
            {
                this.ItemTextBox.Text = dialog.GetSelectedLabel();
                this.EditorTab.SetPageDirty(e);
                this.IsModified = true;
            }
        }

        /// <summary>
        /// Clearing an already empty field does nothing, so the page is not dirtied for no change.
        /// </summary>
        private void DeleteImage_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(ItemTextBox.Text))
            {
                this.ItemTextBox.Text = String.Empty;
                this.EditorTab.SetPageDirty(e);
                this.IsModified = true;
            }
        }

    }
}
