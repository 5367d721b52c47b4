using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Editor Widget for Boolean Check Box
    /// </summary>
    public partial class EditorBooleanCheckBoxWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EditorBooleanCheckBoxWidget()
        {
            InitializeComponent();
        }

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// Subscribe to all the events.
        /// </summary>
        public void SubscribeToEvents()
        {
            EditorCheckBox.Click += EditorCheckBox_Click;
        }

        /// <summary>
        /// Editor Widget check box's click event
        /// </summary>
        /// <param name="sender">editorCheckBox instance</param>
        /// <param name="e">routed event arguments</param>
        void EditorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Set before SetPageDirty so anything reacting to the dirty page already sees the
            // widget as modified.
            this.IsModified = true;
            EditorTab.SetPageDirty(e);
        } 
        /// <summary>
        /// UnSubscribe to all of the events.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            EditorCheckBox.Click -= EditorCheckBox_Click;
        }

        /// <summary>
        /// Editor Tab
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Attribute Identifier
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Widget Identifier
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// True if the widget value is modified
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// True if the widget and exist value is same
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary>
        /// Label Container
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Control Attribute
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Message Board
        /// </summary>
        public TextBlock MessageBoard { get; set; }
        /// <summary>
        /// Valid Value
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // Always true, because unchecked is itself a valid value for a yes/no field.
                return true;
            }
        }
        /// <summary>
        /// This Widget label always in horizontal position
        /// </summary>
        /// <returns></returns>
        public bool IsLabelOrientationHorizontal()
        {
            // The label sits beside the checkbox rather than above it.
            return true;
        }

        /// <summary>
        /// This method check the whether the widget is displaying icon
        /// </summary>
        /// <returns></returns>
        public bool HasIconDisplay()
        {
            return false;
        }
        /// <summary>
        /// Setting defult value for the editor widget
        /// </summary>
        /// <param name="context">context value</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Detached before the value is set in code so that setting IsChecked cannot fire Click
            // and mark the page dirty. On a null context it reattaches before returning, so
            // clicks are still recorded.
            UnSubscribeToEvents();
            UIItemDTO localContext = context as UIItemDTO;
            if (localContext == null)
            {
                SubscribeToEvents();
                return;
            }
            else
            {
                // Any Id other than exactly "true", including other casing, leaves the box
                // unchecked.
                EditorCheckBox.IsChecked = localContext.Id.Equals("true");
            }
            this.IsModified = false;
            SubscribeToEvents();
        }

        /// <summary>
        /// Setting the exist value for the widget context.
        /// </summary>
        /// <param name="context">context object.</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            UnSubscribeToEvents();
            UIItemDTO localContext = context as UIItemDTO;
            if (localContext == null)
            {
                SubscribeToEvents();
                return;
            }
            else
            {

                EditorCheckBox.IsChecked = localContext.Id.Equals("true");
                this.IsValueSet = true;
                // A stored value equal to the attribute's null value counts as not set, even
                // though the checkbox still shows it.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                // Compared with == on strings, so this matches by content and a null Id on both
                // sides also counts as equal.
                if (nullValue != null && nullValue.Id == localContext.Id)
                {
                    this.IsValueSet = false;
                }
            }

            this.IsModified = false;
            SubscribeToEvents();
        }

        /// <summary>
        /// Setting the modified value for the widget context.
        /// </summary>
        /// <param name="context">Context value.</param>
        public void SetWidgetModifiedValue(object context)
        {
            UIItemDTO localContext = context as UIItemDTO;
            if (localContext == null)
            {
                return;
            }
            else
            {
                EditorCheckBox.IsChecked = localContext.Id.Equals("true");
            }
            // A value pushed in from outside counts as a user change and is saved on the next
            // UpdateSaveDataInEditorTab.
            this.IsModified = true;
            // No routed event exists here, so a plain EventArgs is passed.
            EditorTab.SetPageDirty(new System.EventArgs());
        }

        /// <summary>
        /// Updating the save data in the editor class.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                // An indeterminate (null) state writes nothing but still clears IsModified below,
                // so that change is dropped.
                if (EditorCheckBox.IsChecked == true)
                {
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier,@"true");
                }
                else if (EditorCheckBox.IsChecked == false)
                {
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, @"false");
                }
                // Cleared after queuing so a second save call does not send the same value again.
                IsModified = false;
            }
        }

        /// <summary>
        /// Cleanup subscribers.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

    }
}
