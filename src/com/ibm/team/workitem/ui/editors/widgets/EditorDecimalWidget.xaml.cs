/*
 * Edits a decimal work item attribute in a WPF text box that shows the value in the current locale
 * and saves it in raw form. SetWidgetCurrentValue and SetWidgetModifiedValue load a UIItemDTO
 * label into the box with the TextChanged handler detached, so these loads are not counted as user
 * edits. Once reattached, the handler marks the page dirty and sets IsModified.
 * UpdateSaveDataInEditorTab then converts the text back and passes it to the editor tab.
 * DecimalValInput supplies IDataErrorInfo validation for the "Value" column.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.ui.dialogs.validation;
using System.ComponentModel;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorDecimalWidget.xaml
    /// </summary>
    /// 
    public partial class EditorDecimalWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Invariant-culture text of zero. UpdateSaveDataInEditorTab saves this when the box is
        /// empty.
        /// </summary>
        private String decimalZero = new Decimal(0).ToString(CultureInfo.InvariantCulture.NumberFormat);
        public EditorDecimalWidget()
        {
            InitializeComponent();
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

        /// <summary>
        /// Only checks that some non-whitespace text is present; whether it parses as a decimal is
        /// left to DecimalValInput.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return (this.DecimalInputBox != null) &&
                       (!string.IsNullOrWhiteSpace(DecimalInputBox.Text));
            }
        }

        public bool IsLabelOrientationHorizontal ()
        {
            return true;
        }

        public bool HasIconDisplay ()
        {
            return false;
        }

        /// <summary>
        /// The context argument is ignored. The box is reset to "0" with a fresh validation object,
        /// and handlers are detached during the reset so it does not mark the widget modified.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();
            this.DecimalInputBox.DataContext = new DecimalValInput("0");
            this.DecimalInputBox.Text = "0";
            SubscribeToEvents();
        }

        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();
            IsValueSet = true;
            if (context is UIItemDTO)
            {
                UIItemDTO decimalAttribute = context as UIItemDTO;
                bool success;
                // If conversion to the current locale fails, the label is shown unchanged.
                string textInCurLocale =  DecimalUtilsLocale.ConvertToLocale(decimalAttribute.Label, out success);
                DecimalInputBox.Text = success ? textInCurLocale : decimalAttribute.Label;
                // The label's Id is compared with the attribute's null value for this project
                // area; on a match IsValueSet is cleared. A result that is not a UIItemDTO becomes
                // null and leaves IsValueSet true.
                UIItemDTO nullItem = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue (AttributeIdentifier, EditorTab.GetEditorData ().ProjectArea) as UIItemDTO;

                if (nullItem != null  &&  nullItem.Id == decimalAttribute.Id)
                {
                    IsValueSet = false;
                }
            }
            // A freshly loaded current value is the saved state, so nothing is pending.
            IsModified = false;
            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            IsValueSet = true;
            if (context is UIItemDTO)
            {
                UIItemDTO decimalAttribute = context as UIItemDTO;
                bool success;
                string textInCurLocale = DecimalUtilsLocale.ConvertToLocale(decimalAttribute.Label, out success);
                DecimalInputBox.Text = success ? textInCurLocale : decimalAttribute.Label;
                IsModified = true;
                // A modified value marks the page dirty at once, unlike a current value.
                EditorTab.SetPageDirty(new EventArgs());
                UIItemDTO nullItem = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue (AttributeIdentifier, EditorTab.GetEditorData ().ProjectArea) as UIItemDTO;

                if (nullItem != null  &&  nullItem.Id == decimalAttribute.Id)
                {
                    IsValueSet = false;
                }
            }
            SubscribeToEvents();
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            string decimalAttribute = DecimalInputBox.Text;
            // Nothing is sent unless the text changed since the last load or save; IsModified is
            // cleared after a successful send.
            if (EditorTab != null  &&  IsModified )
            {
                string decimalValue;
                if (string.IsNullOrEmpty(decimalAttribute))
                {
                    decimalValue = decimalZero;
                }
                else {
                    //Treat the input text as it is current locale (because the view is converted to current locale)
                    bool success;
                    // If the locale conversion fails but the text is already a valid raw decimal,
                    // the text is kept as typed. Otherwise the converter's result is saved.
                    decimalValue = DecimalUtilsLocale.ConvertToRaw(decimalAttribute, out success);
                    if (!success && DecimalUtilsRaw.IsValidDecimalRaw(decimalAttribute))//Ignore if not in current locale
                        decimalValue = decimalAttribute; //Use text as it is: not in current locale
                }
                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, decimalValue);
                IsModified = false;
            }
        }
        
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        /// <summary>
        /// Subscribe and UnSubscribe are always called in pairs around programmatic changes. A
        /// second += without a -= would make one edit fire the handler twice.
        /// </summary>
        public void SubscribeToEvents()
        {
            this.DecimalInputBox.TextChanged += DecimalInputBox_TextChanged;
        }

        public void UnSubscribeToEvents()
        {
            this.DecimalInputBox.TextChanged -= DecimalInputBox_TextChanged;
        }
        
        /// <summary>
        /// Any text change, including one made by binding, flags the widget as modified.
        /// </summary>
        private void DecimalInputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EditorTab != null)
            {
                EditorTab.SetPageDirty(e);
            }
            IsModified = true;
        }

        #region Widget Validation

        /// <summary>
        /// Error is always null. The indexer returns the resource tooltip for the "Value" column
        /// when the value is not valid in the current locale, or when the check throws; null means
        /// valid.
        /// </summary>
        internal class DecimalValInput : IValidateableInput, IDataErrorInfo
        {
            private const string VALUE_COLUMN = "Value";
                        
            private string _value;
            /// <summary>
            /// The message is read from resources once, when the object is built.
            /// </summary>
            private string _message = WorkItemUILibraryResources.DecimalValidation_Tooltip;
                        
            public DecimalValInput(string value)
            {
                _value = value;
            }

            public string this[string columnName]
            {
                get
                {
                    string errorMessage = null;

                    if (columnName == VALUE_COLUMN)
                    {
                        try
                        {
                            //Input should be in locale string
                            if (!DecimalUtilsLocale.IsValidDecimalInLocale(Value))
                            {
                                errorMessage = _message;
                            }
                        }
                        catch (Exception)
                        {
                            errorMessage = _message;
                        }
                    }

                    return errorMessage;
                }
            }

            public string Error
            {
                get { return null; }
            }

            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }
        #endregion
    }
}
