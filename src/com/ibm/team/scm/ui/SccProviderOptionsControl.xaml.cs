/*
 * Options page control for the source control provider. InitializeOptions copies the
 * share-projects flag and the thread limit from SccProviderOptionsPage into the controls, and
 * UpdateSource validates them and writes them back. SccProviderOptionsPage must be set before
 * either call, since both dereference it. The thread box is bound to its own Text only so that a
 * validation rule runs when the binding is pushed.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.validations;
namespace com.ibm.team.scm.ui
{
    public partial class SccProviderOptionsControl : UserControl
    {

        public ISccProviderOptions SccProviderOptionsPage
        {
            get;
            set;
        }

        public SccProviderOptionsControl()
        {
            InitializeComponent();
            // The self-binding on Text carries a MaxIntValidationRule built with 50; it exists to
            // collect validation errors, not to move data anywhere else.
            Binding maxThreadsValueBinding = new Binding();
            maxThreadsValueBinding.Source = TextBox_MaximumThreads;
            maxThreadsValueBinding.Path = new PropertyPath("Text");
            maxThreadsValueBinding.ValidationRules.Add(new MaxIntValidationRule(50));
            TextBox_MaximumThreads.SetBinding(TextBox.TextProperty, maxThreadsValueBinding);
        }

        public void InitializeOptions()
        {
            ShareProjects.IsChecked = SccProviderOptionsPage.ShareProjects;
            TextBox_MaximumThreads.Text = SccProviderOptionsPage.MaximumThreads.ToString();

            String copyFileAreaLocation = SyncCache.Instance.GetCopyFileArea();
            // Repair is enabled only when a copy file area path exists; a null or empty path
            // disables it.
            Button_Repair.IsEnabled = !String.IsNullOrEmpty(copyFileAreaLocation);

            com.ibm.team.foundation.ui.wpf.WPFUtil.ApplyEnvironmentFont(this);
        }

        public bool UpdateSource()
        {
            // Pushing explicitly runs the validation rule now, before the errors are read; on
            // failure the method returns false and nothing is written to the page.
            TextBox_MaximumThreads.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            bool maxThreadsValueBindingValid = Validation.GetErrors(TextBox_MaximumThreads).Count == 0;
            if (!maxThreadsValueBindingValid)
            {
                return false;
            }
            SccProviderOptionsPage.ShareProjects = ShareProjects.IsChecked.GetValueOrDefault() == true;

            SccProviderOptionsPage.MaximumThreads = ReadMaximumThreadsValue();

            return true;
        }

        private void Repair_Metadata_Click(object sender, RoutedEventArgs e)
        {
            RepairUtil.RepairMetadata(this, SyncCache.Instance.GetCopyFileArea());
        }

        private int ReadMaximumThreadsValue()
        {
            int maximumThreadsValue;
            PosIntValidationRule.ReadIntegerValue(TextBox_MaximumThreads.Text, out maximumThreadsValue);
            // A result of zero or below, such as 0 or -4, falls back to the default of 10 and
            // writes a warning trace.
            if (maximumThreadsValue > 0)
            {
                return maximumThreadsValue;
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Warning, "Could not read maximum threads value");
                // Return the default threads value, 10
                return 10;
            }
        }
    }
}
