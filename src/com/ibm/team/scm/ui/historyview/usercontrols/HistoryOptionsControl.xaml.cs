using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.validations;


namespace com.ibm.team.scm.ui.historyview.usercontrols
{
    /// <summary>
    /// Interaction logic for HistoryOptionsControl.xaml
    /// </summary>
    public partial class HistoryOptionsControl : UserControl
    {

        public IHistoryOptions HistoryOptionsPage { get; set; }

        //
        // Constructors
        //

        public HistoryOptionsControl()
        {
            InitializeComponent();

            Binding binding = new Binding();
            // The TextBox is bound to its own Text so that the validation rule runs on whatever
            // the user typed.
            binding.Source = this.TextBox_EntriesToShow;
            binding.Path = new PropertyPath("Text");
            binding.ValidationRules.Add(new MaxIntValidationRule(1024));
            this.TextBox_EntriesToShow.SetBinding(TextBox.TextProperty, binding);
        }

        public void InitializeOptions()
        {
            this.TextBox_EntriesToShow.Text = HistoryOptionsPage.EntriesToShow + "";
            this.CheckBox_AllInRepository.IsChecked = HistoryOptionsPage.ShowUndoneChanges;
        }

        public bool UpdateSource()
        {
            // Force binding to forward the text value from the TextBox (with the user's input) to the source.
            // This will be useful when validation occurs.
            this.TextBox_EntriesToShow.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // check for validation errors - if there are any, we don't want to continue and update the source
            bool noErrors = Validation.GetErrors(TextBox_EntriesToShow).Count == 0;
            // On a validation error the options are left as they were and the caller is told with
            // false.
            if (noErrors == false)
            {
                return false;
            }

            this.HistoryOptionsPage.EntriesToShow = ReadEntriesToShowValue();
            this.HistoryOptionsPage.ShowUndoneChanges = this.CheckBox_AllInRepository.IsChecked == true;

            return true;
        }

        int ReadEntriesToShowValue()
        {
            int retVal;
            PosIntValidationRule.ReadIntegerValue(this.TextBox_EntriesToShow.Text, out retVal);

            // Zero, negative or unreadable input falls back to a default of 100 entries, and a
            // warning is traced.
            if (retVal > 0)
            {
                return retVal;
            }

            RTCTrace.Msg(TraceLevel.Warning, "Could not read history entries to show value");

            return 100;
        }
    }
}
