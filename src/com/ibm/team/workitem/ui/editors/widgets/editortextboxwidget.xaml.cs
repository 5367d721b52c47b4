/*
 * Editable text box for a work item attribute, with input validation driven by the attribute's
 * configured validators. SetWidgetDataContext first turns the first recognised validator
 * configuration into a RegexTextInput or IntValInput and sets it as the control's DataContext,
 * then loads the initial string. SetWidgetCurrentValue loads a stored value and clears IsModified.
 * SetWidgetModifiedValue loads a value, marks the page dirty and sets IsModified. Typing sets
 * IsModified through the TextChanged handler, and UpdateSaveDataInEditorTab later sends the
 * HTML-encoded text to the editor tab. Each loader detaches the TextChanged handler while it
 * writes the text, so changes made by code are not counted as user edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.util;
using System.Web;



namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorTextBoxWidget.xaml
    /// </summary>
    public partial class EditorTextBoxWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorTextBoxWidget()
        {
            InitializeComponent();
           
        }



        /// <summary>
        /// Detaches itself while it runs and reattaches at the end. When EditorTab is null, typing
        /// neither sets IsModified nor refreshes HasValidValue.
        /// </summary>
        private void EditorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UnSubscribeToEvents();
          

            if (EditorTab != null)
            {
                //Flag this control as modified
                IsModified = true;

                //Check if the Value is set       
                this.CheckIfValueIsFilled();
                EditorTab.SetPageDirty(e);

            }

            SubscribeToEvents();

        }

       /// <summary>
       /// Handles  the Attribute specific validators and the value provider
       /// </summary>
        private void HandleValueProvidersandValidators()
        {


            //Find the Attribute Specific ValueProviders
            List<ScriptvalueProvider> connectProviders = ControlAttribute.GetScriptvalueProviders();

            // With no providers the DataContext is left as it was.
            if ((connectProviders == null) || (connectProviders.Count < 1))
            {
                return;
            }

            //Process all the Validators for the Attribute
            foreach (ScriptvalueProvider scriptProvider in connectProviders)
            {

                // Each recognised validator replaces the DataContext, so when several are
                // configured the last one wins.
                if (scriptProvider.Type.Equals(ValueProviderType.validator.ToString()))
                {

                    // The validator's properties are read from the first element of the
                    // "_children" array; any further elements are ignored.
                    JSONArray array = scriptProvider.Configuration.Get("_children") as JSONArray;
                    // specific validator : regex
                    if ("com.ibm.team.workitem.shared.common.internal.providers.RegularExpressionValidator".Equals(scriptProvider.ScriptClass))
                    {

                        // Without a "match" property the pattern stays "*" and the message stays
                        // empty. A property value that is not a string becomes null through the
                        // as-cast.
                        string regExp = "*";
                        string message = string.Empty;


                        if ((array != null) && (array.Count > 0))
                        {

                            JSONObject props = array[0] as JSONObject;

                            if ((props != null) && (props.Count > 0))
                            {
                                if (props.Contains("match"))
                                {
                                    regExp = props.Get("match") as String;
                                }

                                if (props.Contains("message"))
                                {
                                    message = props.Get("message") as String;
                                }
                            }

                        }

                        // The input model starts with empty text; replacing DataContext drops any
                        // validator model set earlier.
                        RegexTextInput regExTextInput = new RegexTextInput(String.Empty, regExp, message);
                        this.DataContext = regExTextInput;

                    }
                    else if ("com.ibm.team.workitem.shared.common.internal.providers.NumberRangeValidator".Equals(scriptProvider.ScriptClass))
                    {


                        // The defaults allow the full int range. A property that is present but
                        // fails to parse sets its bound to 0, not to the default, because
                        // int.TryParse writes 0 on failure. For example, min "abc" becomes 0, and
                        // a non-string value arrives as null with the same result.
                        int min = int.MinValue;
                        int max = int.MaxValue;
                        string message = String.Empty;

                        if ((array != null) && (array.Count > 0))
                        {
                            JSONObject props = array[0] as JSONObject;

                            if ((props != null) && (props.Count > 0))
                            {
                                if (props.Contains("min"))
                                {
                                    int.TryParse(props.Get("min") as String, out min);
                                }

                                if (props.Contains("max"))
                                {
                                    int.TryParse(props.Get("max") as String, out max);
                                }

                                if (props.Contains("message"))
                                {
                                    message = props.Get("message") as String;
                                }

                            }

                        }

                        // Initial text is empty; the same DataContext replacement rule applies as
                        // for the regex validator.
                        IntValInput intValInput = new IntValInput(String.Empty, min, max, message);
                        this.DataContext = intValInput;

                    }


                }
                else if (ValueProviderType.valueProvider.ToString().Equals(scriptProvider.Type))
                {
                    scriptProvider.Configuration.Get("_children");

                }

            }


        }




        #region IWorkItemEditorWidget Memebers
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }


        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        /// <summary>
        /// Call only after UnSubscribeToEvents, as every loader here does, so that at most one
        /// handler is attached.
        /// </summary>
        public void SubscribeToEvents()
        {
            EditorTextBox.TextChanged += new TextChangedEventHandler(EditorTextBox_TextChanged);
        }

        public void UnSubscribeToEvents()
        {
            // Removal works with a new delegate instance because delegates compare equal when they
            // have the same target and method.
            EditorTextBox.TextChanged -= new TextChangedEventHandler(EditorTextBox_TextChanged);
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

        /// <summary>
        /// Updated only by CheckIfValueIsFilled, so it can lag behind the text until a loader or
        /// the TextChanged handler runs.
        /// </summary>
        public Boolean HasValidValue
        {
            get;
            private set;
        }


        public Boolean IsLabelOrientationHorizontal()
        {
            return true;
        }

        public Boolean HasIconDisplay()
        {
            return false;
        }


        /// <summary>
        /// ControlAttribute must be set before this call, because validator handling dereferences
        /// it. Only a string context is shown, and IsValueSet and IsModified are not touched here.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();
            
            //Handle value Proivders and validators
            HandleValueProvidersandValidators();

            // The box is cleared first, so a null, empty or non-string context leaves it empty
            // rather than keeping the old text.
            this.EditorTextBox.Text = string.Empty;

            string value;
            value= context as string;

            if (!string.IsNullOrEmpty(value))
            {
                this.EditorTextBox.Text = value;
            }

            //Check if the Value is set
            this.CheckIfValueIsFilled();

            SubscribeToEvents();

        }


        /// <summary>
        /// Any context that is neither a ContentDTO nor a UIItemDTO leaves the previous text in
        /// place with IsValueSet false.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {

            UnSubscribeToEvents();

            IsValueSet = false;

            //content for longplaintext
            if (context is ContentDTO )
            {
                ContentDTO contentDTO = context as ContentDTO;

                if (contentDTO != null)
                {
                    // IsValueSet follows the raw Content, not the decoded text, so markup that
                    // converts to blank text still counts as set.
                    EditorTextBox.Text = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(contentDTO.Content));

                    if (!String.IsNullOrEmpty(contentDTO.Content))
                    {
                        IsValueSet = true;
                    }

                }
            }
            else if (context is UIItemDTO)
            {

                UIItemDTO itemDTO = context as UIItemDTO;

                if (itemDTO != null)
                {
                    EditorTextBox.Text = itemDTO.Label;

                    IsValueSet = true;

                    
                    // need to add a check for attributes with null string contents
                    // cf. WorkItemReviewEditorPresentation
                    UIItemDTO nullValueMarker = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;

                    // A label equal to the attribute's non-empty null-value marker label counts as
                    // unset even though it is displayed. Reaching this check requires EditorTab to
                    // be non-null.
                    if (nullValueMarker != null && !String.IsNullOrEmpty(nullValueMarker.Label))
                    {
                        if (nullValueMarker.Label == itemDTO.Label)
                        {
                            this.IsValueSet = false;
                        }
                    }
                }
            }

            //Flag this control as not modified , otherwise binding will raise saveall
            IsModified = false;   

            //Check if the Value is set
            this.CheckIfValueIsFilled();

            SubscribeToEvents();

        }


        /// <summary>
        /// Loads values the same way as SetWidgetCurrentValue, but afterwards it marks the page
        /// dirty and sets IsModified, so the loaded value is saved on the next
        /// UpdateSaveDataInEditorTab.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {

            UnSubscribeToEvents();

            IsValueSet = false;

            if (context is ContentDTO)
            {
                ContentDTO contentDTO = context as ContentDTO;

                if (contentDTO != null)
                {
                    EditorTextBox.Text = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(contentDTO.Content));

                    if (!String.IsNullOrEmpty(contentDTO.Content))
                    {
                        IsValueSet = true;
                    }

                }
            }
            else if (context is UIItemDTO)
            {

                UIItemDTO itemDTO = context as UIItemDTO;

                if (itemDTO != null)
                {
                    EditorTextBox.Text = itemDTO.Label;

                    IsValueSet = true;


                    // need to add a check for attributes with null string contents
                    // cf. WorkItemReviewEditorPresentation
                    UIItemDTO nullValueMarker = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;

                    if (nullValueMarker != null && !String.IsNullOrEmpty(nullValueMarker.Label))
                    {
                        if (nullValueMarker.Label == itemDTO.Label)
                        {
                            this.IsValueSet = false;
                        }
                    }
                }
            }

            // EditorTab is dereferenced here without a null check, unlike in the TextChanged
            // handler, so it must be set before this call.
            EditorTab.SetPageDirty(new EventArgs());

            SubscribeToEvents();

            //Flag this control as modified
            IsModified = true;

            //Check if the Value is set       
            this.CheckIfValueIsFilled();


        }


        /// <summary>
        /// Does nothing unless IsModified is set, by typing or by SetWidgetModifiedValue.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {

            //Check if it is modified
            if (IsModified)
            {

                string text = EditorTextBox.Text;

                if (EditorTab != null)
                {
                    // Text is HTML-encoded for saving, reversing the decode done on load, e.g. "a
                    // < b" is sent as "a &lt; b". Empty text is sent as "".
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, (string.IsNullOrEmpty(text) ? string.Empty : HttpUtility.HtmlEncode(text)));
                }
                // Cleared even when EditorTab is null, so that text is not sent on a later call
                // either.
                IsModified = false;

            }


        }

        /// <summary>
        /// Text that is only whitespace counts as unfilled; for example "   " gives HasValidValue
        /// false.
        /// </summary>
        private void CheckIfValueIsFilled()
        {

            String message = this.EditorTextBox.Text;
            HasValidValue = !String.IsNullOrEmpty(message.Trim());
        }

        #endregion


    }
}
