using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.foundation.ui.util;
using System.Web;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorTextAttributeWidget.xaml
    /// </summary>
    public partial class EditorTextAttributeWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorTextAttributeWidget()
        {
            InitializeComponent();        
        }

        #region IWorkItemEditorWidget Memebers


        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public String AttributeIdentifier
        {
            get;
            set;
        }


        public String WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;

        }

        public bool IsValueSet
        {
            get;
            set;
        }


        public TextBlock LabelContainer
        {
            get;
            set;

        }

        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard
        {
            get;
            set;

        }

        public Boolean HasValidValue
        {
            get;
            private set;
        }

        public virtual Boolean IsLabelOrientationHorizontal()
        {
            return false;
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        public void SubscribeToEvents()
        {
            EditorTextBox.TextChanged += new TextChangedEventHandler(EditorTextBox_TextChanged);
        }

        /// <summary>
        /// Runs for user edits only; the Set* methods detach this handler while they write the
        /// text, so loading a value never marks the widget or the page dirty.
        /// </summary>
        private void EditorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            // IsModified is set even with no EditorTab, so UpdateSaveDataInEditorTab still treats
            // the text as changed later.
            if (EditorTab != null)
            {
                this.CheckIfValueIsFilled();
                EditorTab.SetPageDirty(e);

            }

            //Flag this control as modified
            IsModified = true;

        }

        public void UnSubscribeToEvents()
        {
            // Removing a freshly created delegate works because delegates compare by target and
            // method; calling this twice in a row is harmless.
            EditorTextBox.TextChanged -= new TextChangedEventHandler(EditorTextBox_TextChanged);
        }

        public Boolean HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Expects a plain string. Any other type, null or "" leaves the earlier text in the box,
        /// yet IsValueSet becomes false.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {

            //unset all the events
            UnSubscribeToEvents();

            string value;


            value = context as string;

            IsValueSet = false;

            if (!string.IsNullOrEmpty(value))
            {

                EditorTextBox.Text = value;

                IsValueSet = true;
            }

            //Check if the Value is set
            this.CheckIfValueIsFilled();

            //Re-Set all the events
            SubscribeToEvents();

        }


        /// <summary>
        /// Loads the stored value and leaves the widget unmodified. Handlers are off while the text
        /// changes so the load is not taken for an edit.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {


            UnSubscribeToEvents();

            ContentDTO content = context as ContentDTO;

            // in general, an attribute will either have content or it will have a value
            // provider; however, there are some situations where user attributes (User, Owner)
            // will have values and will also have value providers, so the sequencing of the
            // code this one if is important
            if (content != null)
            {

                EditorTextBox.Text = content.Content;

               
                //if we have html,we might have to esacpe and remove all the html characters for
                //display on the UI.
                if (content.IsHTML)
                {
                    // HTML content has its tags converted first and entities decoded second, e.g.
                    // "a &amp;amp; b" shows as "a & b".
                    EditorTextBox.Text = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(content.Content));
                }

                IsValueSet = true;

                // need to add a check for attributes with null string contents
                // cf. WorkItemReviewEditorPresentation
               ContentDTO nullValueMarker = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as ContentDTO;

                // A project may store a marker string for "no value". Raw content equal to that
                // marker counts as unset even though the box shows it. An empty marker never
                // matches.
                if (nullValueMarker != null && !string.IsNullOrEmpty(nullValueMarker.Content))
                {
                    if (nullValueMarker.Content == content.Content)
                    {
                        this.IsValueSet = false;
                    }
                }

            }
                

            //Check if the Value is set
            this.CheckIfValueIsFilled();

            //Re-Set all the events
            SubscribeToEvents();

            // Cleared last, after SubscribeToEvents, so nothing that ran during the load leaves
            // the widget flagged as changed.
            IsModified = false;

        }


        /// <summary>
        /// Same decoding and null-marker rule as SetWidgetCurrentValue, but the value counts as a
        /// user change: the page is marked dirty and IsModified is left true.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {



            UnSubscribeToEvents();

            ContentDTO value = context as ContentDTO;

            if (value != null)
            {

                EditorTextBox.Text = value.Content;

                //if we have html,we might have to esacpe and remove all the html characters for
                //display on the UI.
                if (value.IsHTML)
                {
                    EditorTextBox.Text = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(value.Content));
                }

                IsValueSet = true;

                // need to add a check for attributes with null string contents
                // cf. WorkItemReviewEditorPresentation
                ContentDTO nullValueMarker = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as ContentDTO;

                if (nullValueMarker != null && !string.IsNullOrEmpty(nullValueMarker.Content))
                {
                    if (nullValueMarker.Content == value.Content)
                    {
                        this.IsValueSet = false;
                    }
                }
                

            }
          


            //Check if the Value is set
            this.CheckIfValueIsFilled();

            //Re-Set all the events
            SubscribeToEvents();

            // EditorTab is needed here even when context is not a ContentDTO.
            EditorTab.SetPageDirty(new EventArgs());

            //Flag this control as modified
            IsModified = true;



        }


        /// <summary>
        /// Sends the displayed text back without re-encoding. For HTML attributes this is the
        /// decoded text, not the original markup.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {

           
            //Check if it is modified

            if (IsModified)
            {

                //update data to editor tab maintain list
                string text = EditorTextBox.Text;
                
                if (EditorTab != null)
                {

                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, text);
                }

                // Cleared only after the data is handed over, so a second call sends nothing until
                // another edit.
                IsModified = false;

            }



        }

        #endregion

        private void WidgetListBoxGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            // Keeps a 5-pixel margin on each side. For example, a 100-high grid gives a 90-high
            // box. Grids of 20 or less keep the box size so it never goes negative.
            if (WidgetListBoxGrid.ActualHeight > 20)
            {

                //Adjust with the controller Size + 5 for Top and bottom
                this.EditorTextBox.Height = this.WidgetListBoxGrid.ActualHeight - 10;

            }

            if (WidgetListBoxGrid.ActualWidth > 20)
            {

                this.EditorTextBox.Width = this.WidgetListBoxGrid.ActualWidth - 10;

            }

        }


        private void CheckIfValueIsFilled()
        {

            String message = this.EditorTextBox.Text;
            // Whitespace-only text does not count as valid, e.g. "   " gives false.
            HasValidValue = !String.IsNullOrEmpty(message.Trim());
        }
    }
}
