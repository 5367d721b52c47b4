/*
 * WPF user control that edits one integer work item attribute, plus three IDataErrorInfo input
 * classes that are placed in its DataContext to report validation errors. SetWidgetDataContext
 * applies the validators configured on ControlAttribute and writes an initial number.
 * SetWidgetCurrentValue then loads the stored value without marking it as edited, while user
 * typing goes through the TextChanged handler, which sets IsModified and marks the editor tab's
 * page dirty. UpdateSaveDataInEditorTab later copies the edited text into the tab's save data.
 * Every method that writes the text box detaches the TextChanged handler first and reattaches it
 * afterwards, so only user edits count as changes. A separate non-blocking operation fetches a
 * project area's script, writes it to a temp file and caches it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.workitem.ui.editors.presentation;
using System.Text.RegularExpressions;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using System.Diagnostics;
using com.ibm.team.workitem.ui.utils.validationrule;
using com.ibm.team.workitem.ui.utils;
using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.ui.editors.utils;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.IO;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.workitem.common.rest.internalrest;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorIntegerWidget.xaml
    /// </summary>
    public partial class EditorIntegerWidget : UserControl, IWorkItemEditorWidget
    {
        private string scriptClassId;

        public EditorIntegerWidget()
        {
            InitializeComponent();
            scriptClassId = string.Empty;
        }

        /// <summary>
        /// Runs on every text change while subscribed. Typing "abc" fails IntegerValidationRule, so
        /// the box is reset to "0". Clearing the box also resets it to "0" and marks the page
        /// dirty. Setting Text here raises TextChanged again for "0", which then goes through the
        /// same checks.
        /// </summary>
        private void EditorIntegerBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sourceText = this.EditorIntegerBox.Text;

            if (!string.IsNullOrEmpty(sourceText))
            {
                if (IntegerValidationRule.IsValid(sourceText))
                {
                    // With no editor tab attached, a valid edit is neither flagged as modified nor
                    // reported as dirty.
                    if (this.EditorTab != null)
                    {
                        this.EditorTab.SetPageDirty(e);
                        this.IsModified = true;
                    }
                }
                else
                {
                    this.EditorIntegerBox.Text = "0";
                }
            }
            else
            {
                this.EditorIntegerBox.Text = "0";

                if (this.EditorTab != null)
                {
                    this.EditorTab.SetPageDirty(e);
                    this.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Walks every provider on the attribute. For each validator it knows, it builds an input
        /// object from the first entry of the configuration's "_children" array and assigns it as
        /// the DataContext. Because each match replaces the DataContext, the last recognised
        /// validator in the list wins. Value providers are read but nothing is applied from them.
        /// </summary>
        private void HandleValueProvidersandValidators()
        {
            List<ScriptvalueProvider> valProviders = ControlAttribute.GetScriptvalueProviders();
            if (valProviders == null || valProviders.Count < 1)
            {
                return;
            }

            foreach (ScriptvalueProvider provider in valProviders)
            {
                if (provider.Type.Equals(ValueProviderType.validator.ToString()))
                {

                    JSONArray configurationChildren = provider.Configuration.Get("_children") as JSONArray;
                    if ("com.ibm.team.workitem.shared.common.internal.providers.RegularExpressionValidator".Equals(provider.ScriptClass))
                    {
                        // Defaults that are used when the configuration has no children or lacks a
                        // "match" or "message" entry.
                        string match = "*";
                        string message = string.Empty;
                        if (configurationChildren != null && configurationChildren.Count > 0)

                        {
                            JSONObject validationConfig = configurationChildren[0] as JSONObject;
                            if (validationConfig != null && validationConfig.Count > 0)
                            {
                                if (validationConfig.Contains("match"))
                                {
                                    // A non-string "match" value becomes null through the as-cast.
                                    match = validationConfig.Get("match") as string;
                                }
                                if (validationConfig.Contains("message"))
                                {
                                    message = validationConfig.Get("message") as string;
                                }
                            }
                        }

                        RegexTextInput input = new RegexTextInput(string.Empty, match, message);
                        this.DataContext = input;

                    }
                    else if ("com.ibm.team.workitem.shared.common.internal.providers.NumberRangeValidator".Equals(provider.ScriptClass))
                    {
                        // With no configuration the range is the full Int32 range, so any
                        // parseable number passes.
                        int min = Int32.MinValue;
                        int max = Int32.MaxValue;
                        string message = string.Empty;
                        if (configurationChildren != null && configurationChildren.Count > 0)
                        {
                            JSONObject validationConfig = configurationChildren[0] as JSONObject;
                            if (validationConfig != null && validationConfig.Count > 0)
                            {
                                if (validationConfig.Contains("min"))
                                {
                                    // TryParse writes 0 to min on failure, so a present but
                                    // unparseable or non-string "min" gives a bound of 0, not
                                    // Int32.MinValue. The same applies to "max" below. For
                                    // example, a max of "abc" with no min gives the range
                                    // Int32.MinValue..0.
                                    Int32.TryParse(validationConfig.Get("min") as string, out min);
                                }
                                if (validationConfig.Contains("max"))
                                {
                                    Int32.TryParse(validationConfig.Get("max") as string, out max);
                                }
                                if (validationConfig.Contains("message"))
                                {
                                    message = validationConfig.Get("message") as string;
                                }
                            }
                        }

                        // The input starts with an empty value. For example, min "1" and max "10"
                        // give a validator that accepts 1 through 10.
                        IntValInput input = new IntValInput(string.Empty, min, max, message);
                        this.DataContext = input;
                    }
                }
                else if (ValueProviderType.valueProvider.ToString().Equals(provider.Type))
                {
                    JSONArray configurationChildren = provider.Configuration.Get("_children") as JSONArray;
                }
            }
        }

        public void SubscribeToEvents()
        {
            // Adding the same handler twice would make it run twice per change, so callers pair
            // this with UnSubscribeToEvents. Removing a handler that is not attached has no
            // effect.
            this.EditorIntegerBox.TextChanged += new TextChangedEventHandler(EditorIntegerBox_TextChanged);
        }

        public void UnSubscribeToEvents()
        {
            this.EditorIntegerBox.TextChanged -= new TextChangedEventHandler(EditorIntegerBox_TextChanged);
        }

        /// <summary>
        /// May be null. The TextChanged handler and UpdateSaveDataInEditorTab check for that, but
        /// the UIItemDTO branches of the value setters and both FetchScripts methods dereference
        /// it.
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Set by user edits and SetWidgetModifiedValue, and cleared by SetWidgetCurrentValue and
        /// after a save in UpdateSaveDataInEditorTab.
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        /// <summary>
        /// False only when the loaded UIItemDTO matches the attribute's null value. Every other
        /// path through the value setters sets it to true.
        /// </summary>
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
        /// Only checks that the text is not blank; it does not check the number against any
        /// configured range or pattern.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return this.EditorIntegerBox != null && !String.IsNullOrWhiteSpace(this.EditorIntegerBox.Text);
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
        /// WIDGET INITIALIZATION: Set the widget context and subscribe relevant events - during construction
        /// </summary>
        /// <param name="context">Custom context</param>
        public virtual void SetWidgetDataContext(Object context)
        {
            // Detached first so that writing the initial value below does not mark the page dirty.
            this.UnSubscribeToEvents();

            HandleValueProvidersandValidators();

            string value = context as string;
            int result;
            // Only text that parses as an Int32 is written. For example, "12" is shown, while
            // "1.5" or "99999999999" leaves the box unchanged.
            if (!string.IsNullOrEmpty(value) && Int32.TryParse(value, out result))
            {
                this.EditorIntegerBox.Text = value;
            }

            this.SubscribeToEvents();
        }

        /// <summary>
        /// WIDGET INITIALIZATION: Sets the current value for editor widget - post construction
        /// </summary>
        /// <param name="context">Custom context</param>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            // The handler stays detached for the whole load, so the text written here never
            // reaches SetPageDirty.
            this.UnSubscribeToEvents();

            //Set the dirty flag to false. This flag will get set after the widget is constructed. 
            //The text changed event is raised after the widget is constructed. Due to this event StateController.SetPageDirty is called.
            //Since the IsModiffied flag is false, page dirty flag remains false.
            this.IsValueSet = true;

            // A null, empty or non-numeric string leaves the current text in place.
            if (context is string)
            {
                string value = context as string;
                if (!string.IsNullOrEmpty(value))
                {
                    int result;
                    if (Int32.TryParse(value, out result))
                    {
                        this.EditorIntegerBox.Text = value;
                    }
                    this.IsValueSet = true;
                }
            }
            else if (context is UIItemDTO)
            {
                // The item's label is the displayed number. A non-numeric label is not shown, but
                // the null-value check below still runs.
                UIItemDTO item = context as UIItemDTO;
                int result;
                if (Int32.TryParse(item.Label, out result))
                {
                    this.EditorIntegerBox.Text = item.Label;
                }
                // Requires EditorTab to be set. Items are compared by Id, so an item equal to the
                // attribute's null value counts as "no value" even when its label is a number.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == item.Id)
                {
                    this.IsValueSet = false;
                }
            }

            // Reset so that the loaded value is not treated as a user edit by
            // UpdateSaveDataInEditorTab.
            this.IsModified = false;
            this.SubscribeToEvents();

        }

        /// <summary>
        /// SetWidgetModifiedValue REPLACE CURRENT ATTRIBUTE CONTEXT FOR EDITOR WIDGET. THIS METHOD IS INVOKED WHEN THE WORKITEM STATE CHANGES.
        /// </summary>
        /// <param name="context">Custom context</param>
        public void SetWidgetModifiedValue(Object context)
        {
            // Because the handler is detached, this method sets IsModified and marks the page
            // dirty itself whenever a value is actually written, unlike SetWidgetCurrentValue.
            this.UnSubscribeToEvents();

            this.IsValueSet = true;

            if (context is string)
            {
                string value = context as string;
                if (!string.IsNullOrEmpty(value))
                {
                    int result;
                    if (Int32.TryParse(value, out result))
                    {
                        this.EditorIntegerBox.Text = value;
                        this.IsModified = true;
                        // EditorTab must not be null here, as it is dereferenced without a check.
                        this.EditorTab.SetPageDirty(new EventArgs());
                    }
                    this.IsValueSet = true;
                }
            }
            else if (context is UIItemDTO)
            {
                UIItemDTO item = context as UIItemDTO;
                int result;
                if (Int32.TryParse(item.Label, out result))
                {
                    this.EditorIntegerBox.Text = item.Label;
                    this.IsModified = true;
                    this.EditorTab.SetPageDirty(new EventArgs());
                }
                // Same null-value comparison as in SetWidgetCurrentValue, so a state change to the
                // null item leaves IsValueSet false even after the dirty flag is raised.
                UIItemDTO nullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(this.AttributeIdentifier, this.EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (nullValue != null && nullValue.Id == item.Id)
                {
                    this.IsValueSet = false;
                }
            }

            this.SubscribeToEvents();
        }

        /// <summary>
        /// WIDGET UTILS: Update the appropriate saveData in the Editor Tab
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // Unmodified widgets contribute nothing to the save data.
            if (this.IsModified)
            {
                String enteredValue = this.EditorIntegerBox.Text;

                if (!string.IsNullOrEmpty(enteredValue))
                {
                    // Non-empty text that fails IntegerValidationRule is not saved. IsModified is
                    // still cleared below, so that edit is dropped until the next change.
                    if (IntegerValidationRule.IsValid(enteredValue) && this.EditorTab != null)
                    {
                        this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, enteredValue);
                    }
                }
                else if (this.EditorTab != null)
                {
                    // Empty text is saved as "0", matching what the TextChanged handler shows for
                    // an emptied box.
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, value: "0");
                }

                this.IsModified = false;
            }
        }


        /// <summary>
        /// Replaces any range or regex validator with one that reflects an external script's
        /// verdict.
        /// </summary>
        public virtual void ExecuteOnScriptValidationResult(bool result)
        {
            this.UnSubscribeToEvents();

            // The text is captured before the DataContext is swapped and written back afterwards,
            // with the handler detached so the restore does not mark the page dirty. This keeps
            // the text in case bindings on the new DataContext change the box.
            string count = this.EditorIntegerBox.Text;

            ScriptBasedInput count2 = new ScriptBasedInput(result);
            this.DataContext = count2;
            this.EditorIntegerBox.Text = count;

            this.SubscribeToEvents();
        }

        /// <summary>
        /// Only the TextChanged handler is detached; nothing else is released.
        /// </summary>
        public void CleanUp()
        {
            this.UnSubscribeToEvents();
        }

        /// <summary>
        /// Starts a non-blocking background fetch. The same map goes to the operation, which reads
        /// "projectArea", and to the completion callback, which reads both keys. Requires EditorTab
        /// to be set.
        /// </summary>
        void FetchScriptsForProjectArea(string scriptClassName)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorIntegerWidget: Entering FetchScriptsForProjectArea");
            ProjectAreaWorkingCopy projectArea = this.EditorTab.GetEditorData().ProjectArea;

            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("projectArea", projectArea);
            map.Add("scriptClass", scriptClassName);

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher,
                    WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS);

            OperationRunner<Dictionary<string, object>, string> runner = new OperationRunner<Dictionary<string, object>, string>(viewer);
            runner.IsBlocking = false;
            runner.Run(FetchScriptsForProjectAreaOperation, map, FetchScriptsForProjectAreaCompleted);
            RTCTrace.Msg(TraceLevel.Verbose, "EditorIntegerWidget: Exiting FetchScriptsForProjectArea");

        }

        String FetchScriptsForProjectAreaOperation(Dictionary<string, object> handleMap, IProgressMonitor monitor)
        {
            // The monitor is begun with 10 work units and finished in the finally block on every
            // return path, including the early null return.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItem_FETCHING_WORKITEMS, 10);
            try
            {

                ProjectAreaWorkingCopy projectArea = handleMap["projectArea"] as ProjectAreaWorkingCopy;
                if (projectArea == null)
                {
                    return null;
                }
                // A cached script for the project area short-circuits the REST call.
                // FetchScriptsForProjectAreaCompleted fills that cache.
                String projectAreaScript = WorkItemEditorPresentation.DefaultInstance.GetScriptsForProjectArea(projectArea);
                if (!string.IsNullOrEmpty(projectAreaScript))
                {
                    return projectAreaScript;
                }
                ServiceInterfaceManager serverPath = RepositoryRestServiceProxy.DefaultInstance.
                                                  GetServiceInterfaceManagerForRepository(
                                                  projectArea.Parent);
                IScriptProviderService service = serverPath.GetScriptProviderRestServiceInterface<IScriptProviderService>();
                ScriptUriParams input = new ScriptUriParams();
                input.projectAreaItemId = projectArea.DTO.ItemId;
                // Fetches the script file from the repository that owns the project area, keyed by
                // the project area's item id.
                String scriptContents = service.getFile(input, monitor);

                return scriptContents;
            }
            finally
            {
                monitor.Done();
            }
        }

        void FetchScriptsForProjectAreaCompleted(Dictionary<string, object> handleMap, String result, bool isCancelled, System.Exception error)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorIntegerWidget: Entering FetchScriptsForProjectAreaCompleted");
            // A cancelled run does nothing, not even the exit trace.
            if (isCancelled)
            {
                return;
            }
            // Errors from the operation are only traced, and nothing is cached.
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
            }
            else
            {
                // A null or empty script is neither written nor cached.
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                try
                {
                    string scriptClassName = handleMap["scriptClass"] as string;
                    if (!String.IsNullOrEmpty(scriptClassName))
                    {
                        // The file name is the last dot-separated segment of the script class. For
                        // example, "a.b.RangeCheck" gives "RangeCheck.js".
                        string[] scriptIdParts = scriptClassName.Split('.');
                        string jsFileName = scriptIdParts[scriptIdParts.Length - 1];
                        string editFolder = Path.Combine(Path.GetTempPath(), com.ibm.team.foundation.core.editor.EditorConstants.EditFolder);
                        // Appends a separator only when one is missing, so the file name is never
                        // joined directly to the folder name.
                        string folderPath = editFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ?
                                                       editFolder : editFolder + Path.DirectorySeparatorChar;
                        String fileAbsolutePath = folderPath + jsFileName + ".js";
                        // An existing file is left as it is; the fetched script is still cached
                        // below either way.
                        if (!File.Exists(fileAbsolutePath))
                        {
                            StreamWriter sw = new StreamWriter(fileAbsolutePath);
                            sw.WriteLine(result);
                            sw.Close();
                        }
                        ProjectAreaWorkingCopy projectArea = handleMap["projectArea"] as ProjectAreaWorkingCopy;
                        WorkItemEditorPresentation.DefaultInstance.AddToScriptsForProjectAreaMap(projectArea, result);
                    }
                }
                catch (Exception filewriteException)
                {
                    // Any failure while writing the file or caching the script is traced and
                    // swallowed, so the callback never throws back into the runner.
                    RTCTrace.Msg(TraceLevel.Error, "Error in EditorIntegerWidget: FetchScriptsForProjectAreaCompleted" + filewriteException.Message);
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "EditorIntegerWidget: Exiting FetchScriptsForProjectAreaCompleted");

        }
    }


    /// <summary>
    /// Range validator for the "Value" column, used as a DataContext so that WPF data-error
    /// validation can show the configured message.
    /// </summary>
    class IntValInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
    {
        private const string VALUE_COLUMN = "Value";

        private string _value;

        /// <summary>
        /// Both initial values are overwritten by the constructor.
        /// </summary>
        private int _min = 0;

        private int _max = 0;

        private string _message;

        public IntValInput(string value, int min, int max, string message)
        {
            _value = value;
            _max = max;
            _min = min;
            _message = message;
        }

        #region IDataErrorInfo Members
        /// <summary>
        /// Returns null when Value parses and lies within [_min, _max], and _message otherwise.
        /// With min 1 and max 10, "5" gives null, while "11", "abc", an empty string or a number
        /// that overflows Int32 give _message, because Int32.Parse throws on the last three. Any
        /// other column name always gives null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == VALUE_COLUMN)
                {
                    try
                    {
                        int value = Int32.Parse(Value);
                        if ((value < _min) || (value > _max))
                        {
                            result = _message;
                        }
                    }
                    catch (Exception)
                    {
                        result = _message;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Always null; errors are reported only per column.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
        #endregion IDataErrorInfo Members

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
    }

    /// <summary>
    /// Regex validator for the "Value" column, reporting _message when the value does not match the
    /// configured pattern.
    /// </summary>
    class RegexTextInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
    {
        private const string VALUE_COLUMN = "Value";

        private string _value;

        private string _regex_string;

        private string _message;

        public RegexTextInput(string input, string regex, string message)
        {
            _value = input;
            _regex_string = regex;
            _message = message;
        }

        #region IDataErrorInfo Members
        /// <summary>
        /// Regex.IsMatch looks for a match anywhere in the value, so a pattern such as "\d+"
        /// accepts "a1". A null value or a pattern that cannot be parsed makes IsMatch throw, and
        /// the catch turns that into _message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == VALUE_COLUMN)
                {
                    try
                    {
                        if (!Regex.IsMatch(_value, _regex_string))
                        {
                            result = _message;
                        }
                    }
                    catch (Exception)
                    {
                        result = _message;
                    }
                }
                return result;
            }
        }

        public string Error
        {
            get { return null; }
        }
        #endregion IDataErrorInfo Members

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
    }

    /// <summary>
    /// Carries a fixed pass or fail result instead of checking the value.
    /// </summary>
    class ScriptBasedInput : IValidateableInput, System.ComponentModel.IDataErrorInfo
    {
        bool _input;
        private string _value;

        public ScriptBasedInput(bool result)
        {
            _input = result;
        }

        #region IDataErrorInfo Members
        /// <summary>
        /// The column name is ignored. A false result reports "Error" for every column, and a true
        /// result reports none.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (_input)
                {
                    return null;
                }
                else
                {
                    return "Error";
                }
            }
        }

        public string Error
        {
            get { return null; }
        }
        #endregion IDataErrorInfo Members

        /// <summary>
        /// Stored but not used by the error check.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
    }
}
