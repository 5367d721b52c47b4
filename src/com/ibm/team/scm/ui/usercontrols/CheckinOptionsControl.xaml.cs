/*
 * Check-in options control. InitializeOptions copies auto check-in, non-atomic commit and its
 * threshold from CheckinOptionsPage into the controls, and UpdateSource validates the threshold
 * and writes all three back. CheckinOptionsPage has to be assigned before either method runs.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.validations;
namespace com.ibm.team.scm.ui.usercontrols
{
    public partial class CheckinOptionsControl : UserControl
    {
        public ICheckinOptions CheckinOptionsPage
        {
            get;
            set;
        }

        public CheckinOptionsControl()
        {
            InitializeComponent();
            // The threshold box binds to its own Text with a PosIntValidationRule, so that errors
            // can be checked in UpdateSource.
            Binding nonAtomicCommitThresholdValueBinding = new Binding();
            nonAtomicCommitThresholdValueBinding.Source = TextBox_NonAtomicCommitThreshold;
            nonAtomicCommitThresholdValueBinding.Path = new PropertyPath("Text");
            nonAtomicCommitThresholdValueBinding.ValidationRules.Add(new PosIntValidationRule());
            TextBox_NonAtomicCommitThreshold.SetBinding(TextBox.TextProperty, nonAtomicCommitThresholdValueBinding);
        }

        public void InitializeOptions()
        {
            AutoCheckin.IsChecked = CheckinOptionsPage.AutoCheckin;
            CheckBox_NonAtomicCommit.IsChecked = CheckinOptionsPage.NonAtomicCommit;
            TextBox_NonAtomicCommitThreshold.Text = CheckinOptionsPage.NonAtomicCommitThreshold.ToString();
        }

        public bool UpdateSource()
        {
            // Forcing the push runs the rule immediately; if it reports any error the method
            // returns false and none of the three options is changed.
            TextBox_NonAtomicCommitThreshold.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            bool nonAtomicCommitThresholdValueBindingValid = Validation.GetErrors(TextBox_NonAtomicCommitThreshold).Count == 0;
            if (!nonAtomicCommitThresholdValueBindingValid)
            {
                return false;
            }

            // A null IsChecked, the indeterminate state, is stored as false.
            CheckinOptionsPage.AutoCheckin = AutoCheckin.IsChecked.GetValueOrDefault() == true;
            CheckinOptionsPage.NonAtomicCommit = CheckBox_NonAtomicCommit.IsChecked.GetValueOrDefault() == true;
            // The value is parsed again from the text, since the self-binding stores nothing on
            // the page.
            CheckinOptionsPage.NonAtomicCommitThreshold = ReadNonAtomicCommitThresholdValue();

            return true;
        }

        private int ReadNonAtomicCommitThresholdValue()
        {
            int maximumThreadsValue;
            PosIntValidationRule.ReadIntegerValue(TextBox_NonAtomicCommitThreshold.Text, out maximumThreadsValue);
            // Only positive values are kept; 0 or -1 writes a warning trace and yields the default
            // of 200.
            if (maximumThreadsValue > 0)
            {
                return maximumThreadsValue;
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "Could not read non-atomic commit threshold value");
                // Return the default threshold value, 200
                return 200;
            }
        }
    }
}
