/*
 * Connects a masked password box to a work item editor tab, where typing only marks the widget
 * modified and the page dirty. The text is written into the tab's save data later, when
 * UpdateSaveDataInEditorTab is called, and only if the widget is still marked modified at that
 * point. Loading a current value never shows stored text: it empties the box and resets the
 * modified flag. The widget has no data context, never shows an icon, and places its label
 * horizontally.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorPassWordWidget.xaml
    /// </summary>
    public partial class EditorPassWordWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorPassWordWidget()
        {
            InitializeComponent();
        }

        #region Event handlers to be attached
        /// <summary>
        /// Runs on every change to the password box. It records a pending edit only while an editor
        /// tab is attached, so edits made before EditorTab is assigned leave IsModified false and
        /// are not saved later.
        /// </summary>
        private void OnEditorTextBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.EditorTab != null)
            {
                IsModified = true;
                // Marking the page dirty is what makes the tab offer a save; the actual value is
                // pushed only from UpdateSaveDataInEditorTab.
                EditorTab.SetPageDirty(e);
            }
        }
        #endregion

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// IWorkItemEditorWidget.EditorTab
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.AttributeIdentifier
        /// </summary>
        public string AttributeIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.WidgetIdentifier
        /// </summary>
        public string WidgetIdentifier
        {
            get;
            set;
        }

       
        /// <summary>
        /// IWorkItemEditorWidget.IsModified
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.IsValueSet
        /// </summary>
        public bool IsValueSet
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.LabelContainer
        /// </summary>
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.ControlAttribute
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }


        /// <summary>
        /// IWorkItemEditorWidget.MessageBoard
        /// </summary>
        public TextBlock MessageBoard 
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.HasValidValue
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // A value counts as valid only when the box holds at least one non-whitespace
                // character, so "   " or an empty box both give false.
                return (EditorTextBox is PasswordBox &&
                         EditorTextBox.Password!=null &&
                         !(String.IsNullOrWhiteSpace(EditorTextBox.Password)));
            }
        }

        /// <summary>
        /// IWorkItemEditorWidget.IsLabelOrientationHorizontal
        /// </summary>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        /// <summary>
        /// IWorkItemEditorWidget.HasIconDisplay
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetDataContext( Object )
        /// </summary>
        public void SetWidgetDataContext(Object context)
        {
        }

        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetCurrentValue( Object )
        /// </summary>
        public void SetWidgetCurrentValue(Object context) 
        {
            // The incoming context is ignored on purpose here: the box is always emptied, so an
            // existing stored password is never loaded into the editor.
            this.EditorTextBox.Clear();
            // Resetting after Clear means any change event raised by clearing the box does not
            // leave the widget marked modified.
            this.IsModified = false;
        }

        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetModifiedValue( Object )
        /// </summary>
        public void SetWidgetModifiedValue(Object context) { }

        /// <summary>
        /// IWorkItemEditorWidget.UpdateSaveDataInEditorTab
        /// </summary>
        public void UpdateSaveDataInEditorTab()
        {
            // Update value in Editor only if value is modified
            if (this.IsModified)
            {
                // Read only once a pending edit exists, so unmodified widgets never overwrite the
                // attribute's stored value.
                String currentValue = this.EditorTextBox.Password;
                if (EditorTab != null)
                {
                    // A null or empty password is sent as String.Empty, so the tab always receives
                    // a non-null string for this attribute.
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, 
                        String.IsNullOrEmpty(currentValue) ? String.Empty : currentValue);
                }
                // The flag is cleared even when no tab is attached, so an edit made in that state
                // is dropped instead of being retried on the next call.
                this.IsModified = false;
            }
        }
        
        /// <summary>
        /// IWorkItemEditorWidget.CleanUp
        /// </summary>
        public void CleanUp()
        {
        }
        #endregion        
    }
}
