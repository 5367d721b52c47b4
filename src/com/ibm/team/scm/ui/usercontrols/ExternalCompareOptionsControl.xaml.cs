/*
 * Options panel that binds external compare, merge and "auto" tool settings to an options object
 * held in DataContext. InitializeOptions pulls the current values into the controls. Picking an
 * entry in the tool list fills the path and argument boxes from that tool's preset. UpdateSource
 * pushes the edited values back, but only while the three executable path boxes pass their
 * validation rules. The rules at the bottom accept a path that is empty or names an existing file,
 * and the three compare-properties radio buttons map to three stored strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.repository.common;


using com.ibm.team.repository.common.transport;



using com.ibm.team.foundation.ui.wpf;

using Microsoft.Win32;
using System.IO;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.preferences;
using System.Reflection;
using com.ibm.team.scm.ui.util;
using System.Net.NetworkInformation;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols {
    /// <summary>
    /// Interaction logic for ExternalCompareOptionsControl.xaml
    /// </summary>
    public partial class ExternalCompareOptionsControl : UserControl {

        /// <summary>
        /// Stored in IExternalCompareOptions.CompareProperties: "always" pairs with the internal
        /// radio button, "never" with the external one, and "prompt" with the third, both when
        /// loading and when saving.
        /// </summary>
        private const string COMPARE_PROPERTIES_ALWAYS = "always";
        private const string COMPARE_PROPERTIES_NEVER = "never";
        private const string COMPARE_PROPERTIES_PROMPT = "prompt";

        public ExternalCompareOptionsControl() {
            InitializeComponent();
        }

        /// <summary>
        /// The `as` cast yields null when nothing is selected or the item is not an
        /// IExternalCompareTool, and PopulateFields then leaves every field unchanged.
        /// </summary>
        private IExternalCompareTool SelectedTool {
            get { return ToolsBox.SelectedItem as IExternalCompareTool; }
        }

        /// <summary>
        /// Re-reads each radio button's checked state and the filter box's enabled state from their
        /// bindings, so the group reflects the current DataContext; the editor method below does
        /// the same for its own group.
        /// </summary>
        public void RefreshExternalAutoEnablement() {
            ExternalAutoNeverRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalAutoAlwaysRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalAutoUseForFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalAutoUseForAllButFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalAutoFilterTextBox.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
        }

        public void RefreshExternalEditorEnablement() {
            ExternalEditorNeverRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalEditorAlwaysRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalEditorUseForFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalEditorUseForAllButFilterRadioButton.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ExternalEditorFilterTextBox.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
        }

        /// <summary>
        /// Call after DataContext is set. ItemsSource is refreshed before SelectedItem so the bound
        /// selection can be matched against the new items; if the selection changes,
        /// SelectionChanged refills the text boxes from that tool.
        /// </summary>
        public void InitializeOptions() {
            RefreshExternalAutoEnablement();
            RefreshExternalEditorEnablement();

            ToolsBox.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            ToolsBox.GetBindingExpression(Selector.SelectedItemProperty).UpdateTarget();

            String compareProperty = GetCompareProperty();
            // A null value (DataContext is not an IExternalCompareOptions) or any unrecognized
            // string falls through to Prompt.
            switch (compareProperty) {
                case COMPARE_PROPERTIES_ALWAYS:
                    UseInternalRadioButton.IsChecked = true;
                    break;
                case COMPARE_PROPERTIES_NEVER:
                    UseExternalRadioButton.IsChecked = true;
                    break;
                default:
                    PromptRadioButton.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Commits in a fixed order and returns false at the first path box that has validation
        /// errors; values pushed before that point stay in the DataContext, and nothing after it is
        /// pushed.
        /// </summary>
        public Boolean UpdateSource() {
            CompareTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            Boolean isValid = Validation.GetErrors(CompareTextBox).Count == 0;
            if (!isValid) {
                return false;
            }

            // `== false` skips the indeterminate (null) state. An unchecked merge box clears both
            // merge boxes, so the empty path passes validation and empty values are saved.
            if (MergeCheckBox.IsChecked == false)
                ClearMergeText();

            MergeTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            isValid = Validation.GetErrors(MergeTextBox).Count == 0;
            if (!isValid) {
                return false;
            }

            if (AutoCheckBox.IsChecked == false)
                ClearAutoText();

            AutoTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            isValid = Validation.GetErrors(AutoTextBox).Count == 0;
            if (!isValid) {
                return false;
            }

            ExternalAutoFilterTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            ExternalEditorFilterTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // The tool box's selection binding is OneWay, so the chosen tool name is copied by
            // reflection into the DataContext property named by SelectedValuePath (Name); the
            // DataContext must expose a writable property of that name.
            Type datacontextType = DataContext.GetType();
            PropertyInfo datacontextProp =
                datacontextType.GetProperty(ToolsBox.SelectedValuePath);
            // SelectedValue is null when the list has no selection, and null is then written to
            // the property.
            datacontextProp.SetValue(DataContext, ToolsBox.SelectedValue, null);

            CompareLocalArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CompareRemoteArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            MergeCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
            MergeArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            AutoCheckBox.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateSource();
            AutoArgumentsTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // Only an IExternalCompareOptions context receives the radio choice. When neither the
            // internal nor the external button is checked, the result is "prompt".
            if (DataContext is IExternalCompareOptions) {
                IExternalCompareOptions eco = DataContext as IExternalCompareOptions;

                if (UseInternalRadioButton.IsChecked == true) {
                    eco.CompareProperties = COMPARE_PROPERTIES_ALWAYS;
                } else if (UseExternalRadioButton.IsChecked == true) {
                    eco.CompareProperties = COMPARE_PROPERTIES_NEVER;
                } else {
                    eco.CompareProperties = COMPARE_PROPERTIES_PROMPT;
                }
            }

            return true;
        }

        private String GetCompareProperty() {
            if (DataContext is IExternalCompareOptions) {
                IExternalCompareOptions eco = DataContext as IExternalCompareOptions;
                return eco.CompareProperties;
            }
            return null;
        }

        /// <summary>
        /// The dialog opens in the box's current text when it is non-empty, otherwise in Program
        /// Files. Any result other than Cancel writes the chosen file name into the box.
        /// </summary>
        private void BrowseExecutable(TextBox textBox) {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            
            ofd.InitialDirectory = String.IsNullOrEmpty(textBox.Text) ? 
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : textBox.Text;

            ofd.Filter = SCMUILibraryResources.ALL_FILES_FILTER;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.Cancel) {
                textBox.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// A null tool changes nothing. Tools without three-way or auto support get emptied,
        /// unchecked and disabled merge or auto fields. ClearInvalid removes error marks left by an
        /// earlier failed UpdateSource, because the replaced text has not been validated yet.
        /// </summary>
        private void PopulateFields(IExternalCompareTool tool) {

            if (tool != null) {
                CompareTextBox.Text = tool.TwoWayExecutable;
                Validation.ClearInvalid(CompareTextBox.GetBindingExpression(TextBox.TextProperty));
                CompareLocalArgumentsTextBox.Text = tool.TwoWayLocalArguments;
                CompareRemoteArgumentsTextBox.Text = tool.TwoWayRemoteArguments;

                if (tool.SupportsThreeWayCompare) {
                    MergeTextBox.Text = tool.ThreeWayExecutable;
                    MergeArgumentsTextBox.Text = tool.ThreeWayArguments;
                } else
                    ClearMergeText();

                if (tool.SupportsAuto) {
                    AutoTextBox.Text = tool.AutoExecutable;
                    AutoArgumentsTextBox.Text = tool.AutoArguments;
                } else
                    ClearAutoText();

                Validation.ClearInvalid(MergeTextBox.GetBindingExpression(TextBox.TextProperty));

                // EnableMergeText is called directly because IsChecked may not change, and then no
                // checked event fires to update enablement; the auto block below works the same
                // way.
                MergeCheckBox.IsChecked = tool.SupportsThreeWayCompare;
                EnableMergeText(tool.SupportsThreeWayCompare);

                Validation.ClearInvalid(AutoTextBox.GetBindingExpression(TextBox.TextProperty));

                AutoCheckBox.IsChecked = tool.SupportsAuto;
                EnableAutoText(tool.SupportsAuto);
            }
        }

        /// <summary>
        /// One chained assignment gives the path box, the arguments box and the browse button the
        /// same enabled state.
        /// </summary>
        private void EnableMergeText(bool supportsMerge) {
            MergeTextBox.IsEnabled =
                MergeArgumentsTextBox.IsEnabled =
                MergeBrowseButton.IsEnabled = supportsMerge;
        }

        private void EnableAutoText(bool supportsMerge) {
            AutoTextBox.IsEnabled =
                AutoArgumentsTextBox.IsEnabled =
                AutoBrowseButton.IsEnabled = supportsMerge;
        }

        private void ClearMergeText() {
            MergeTextBox.Clear();
            MergeArgumentsTextBox.Clear();
        }

        private void ClearAutoText() {
            AutoTextBox.Clear();
            AutoArgumentsTextBox.Clear();
        }

        /// <summary>
        /// Each of the three browse buttons fills only its own path box.
        /// </summary>
        private void Browse_Click_1(object sender, RoutedEventArgs e) {
            BrowseExecutable(CompareTextBox);
        }

        private void Browse_Click_2(object sender, RoutedEventArgs e) {
            BrowseExecutable(MergeTextBox);
        }

        private void Browse_Click_3(object sender, RoutedEventArgs e) {
            BrowseExecutable(AutoTextBox);
        }

        private void ToolsBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            PopulateFields(SelectedTool);
        }

        /// <summary>
        /// The fields take whatever GetDefaultTool returns for the current selection, and a null
        /// result leaves them as they are. The radio groups are reset to Prompt and Never, and
        /// nothing reaches the DataContext until UpdateSource runs.
        /// </summary>
        private void RestoreDefaults_Click(object sender, RoutedEventArgs e) {
            IExternalCompareTool defaultTool = ExternalCompareTools.GetDefaultTool(SelectedTool);
            PopulateFields(defaultTool);

            PromptRadioButton.IsChecked = true;
            UseInternalRadioButton.IsChecked = false;
            UseExternalRadioButton.IsChecked = false;

            ExternalEditorNeverRadioButton.IsChecked = true;
            ExternalAutoNeverRadioButton.IsChecked = true;
        }

        /// <summary>
        /// An indeterminate (null) check state counts as unchecked, which disables the fields.
        /// </summary>
        private void MergeCheckBox_Checked(object sender, RoutedEventArgs e) {
            Boolean? enable = MergeCheckBox.IsChecked;
            EnableMergeText(enable != null && (bool)enable);
        }

        private void AutoCheckBox_Checked(object sender, RoutedEventArgs e) {
            Boolean? enable = AutoCheckBox.IsChecked;
            EnableAutoText(enable != null && (bool)enable);
        }
    }

    /// <summary>
    /// A null or empty value is valid, so an unused tool can be left blank. Any other text must be
    /// a path for which File.Exists is true, which is false for directories. Subclasses supply only
    /// the error text.
    /// </summary>
    public abstract class ExecutableValidationRule : ValidationRule {

        public abstract string ErrorText { get; }

        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo) {
            String path = value == null ? null : value.ToString();
            if (String.IsNullOrEmpty(path) || System.IO.File.Exists(path)) {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, ErrorText);
        }
    }

    /// <summary>
    /// The three subclasses differ only in the resource string returned as the error message.
    /// </summary>
    public class CompareValidationRule : ExecutableValidationRule {
        public override string ErrorText {
            get { return SCMUILibraryResources.COMPARE_ERROR_TEXT; }
        }
    }

    public class MergeValidationRule : ExecutableValidationRule {
        public override string ErrorText {
            get { return SCMUILibraryResources.MERGE_ERROR_TEXT; }
        }
    }

    public class AutoValidationRule : ExecutableValidationRule {
        public override string ErrorText {
            get { return SCMUILibraryResources.AUTO_ERROR_TEXT; }
        }
    }
}
