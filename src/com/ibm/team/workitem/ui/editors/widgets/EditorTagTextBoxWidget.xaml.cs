/*
 * Edits one text attribute in a single text box and reports changes to the work item editor tab.
 * SetWidgetDataContext and SetWidgetCurrentValue load text from a ContentDTO, and
 * SetWidgetModifiedValue loads text and marks the page dirty. User typing goes through the
 * TextChanged handler. Each of these detaches that handler while it writes to the box, so text set
 * in code is not taken as a user edit. HasValidValue follows whether the trimmed text is
 * non-empty, and UpdateSaveDataInEditorTab sends the text only when IsModified is set, then clears
 * the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /**
     * <p>The Editor Text Box widget
     * is a simple text box that has some logic behind it to allow local before-save validation etc.
     * </p>
     */
    public partial class EditorTagTextBoxWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorTagTextBoxWidget()
        {
            InitializeComponent();
        }

        public void SubscribeToEvents()
        {
            WidgetTagItemTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.WidgetTagItemTextBox_TextChanged);
        }
      
        /// <summary>
        /// Without an EditorTab a keystroke is ignored and IsModified stays as it was. Otherwise
        /// the widget is marked modified, the fill check runs and the page is marked dirty.
        /// </summary>
        private void WidgetTagItemTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UnSubscribeToEvents();
            if (EditorTab != null)
            {
                this.IsModified = true;
                CheckIfValueIsFilled();
                EditorTab.SetPageDirty(e);
                
            }
            SubscribeToEvents(); 
        }

        public void UnSubscribeToEvents()
        {
            // Removing an equal delegate detaches the handler added in SubscribeToEvents; removing
            // one that isn't attached does nothing.
            WidgetTagItemTextBox.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(this.WidgetTagItemTextBox_TextChanged);
        }


        #region  IWorkItemEditorWidget properties 
        public IWorkItemEditorTab EditorTab { get; set; }
        public String AttributeIdentifier { get; set; }
        public String WidgetIdentifier { get; set; }
        public Boolean IsModified { get; set; }
        public Boolean IsValueSet { get; set; }
        public TextBlock LabelContainer { get; set; }
        public DetailsAttribute ControlAttribute { get; set; }
        public TextBlock MessageBoard { get; set; }
        public Boolean HasValidValue { get; private set; }

        public Boolean IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }
        #endregion

        #region  IWorkItemEditorWidget context methods 
        /// <summary>
        /// Fills the box without touching IsModified, IsValueSet or HasValidValue.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();

            ContentDTO content = context as ContentDTO; 
            if (content != null)
            {
                this.WidgetTagItemTextBox.Text = content.Content; 
            }
            SubscribeToEvents();
        }

        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();
            // Set to true even when the context is not a ContentDTO.
            IsValueSet = true;
            ContentDTO content = context as ContentDTO; 
            if (content != null)
            {
                this.WidgetTagItemTextBox.Text = content.Content; 
                // Loaded text equal to the attribute's non-empty null value for the project area
                // counts as unset. Example: with null value "N", loading "N" leaves IsValueSet
                // false.
                ContentDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as ContentDTO;
                if (nullValue != null)
                {
                    if (!String.IsNullOrEmpty(nullValue.Content) && (nullValue.Content == content.Content))
                    {
                        IsValueSet = false;
                    }
                }
            }

            // Loaded text counts as unmodified, so it is not saved back.
            IsModified = false;
            CheckIfValueIsFilled();
            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            IsValueSet = true;
            ContentDTO content = context as ContentDTO; 
            if (content != null)
            {
                this.WidgetTagItemTextBox.Text = content.Content; 
                this.IsModified = true;
                // The page is marked dirty only when real content arrived, but IsValueSet is true
                // either way.
                EditorTab.SetPageDirty(new EventArgs());
            }
            CheckIfValueIsFilled();
            SubscribeToEvents();
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            if (this.IsModified)
            {
                // The raw text is sent untrimmed, even when it is empty.
                var modifiedValue = this.WidgetTagItemTextBox.Text;
                if (EditorTab != null)
                {
                    EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, modifiedValue);
                }
                this.IsModified = false;
            }
        }

        private void CheckIfValueIsFilled()
        {
            var trimmedText = this.WidgetTagItemTextBox.Text;

            // The text is assumed to be non-null. Whitespace-only text such as "   " makes
            // HasValidValue false.
            this.HasValidValue = !string.IsNullOrEmpty(trimmedText.Trim());
        }

        #endregion

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }
    }
}
