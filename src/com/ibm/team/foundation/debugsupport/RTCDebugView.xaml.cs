/*
 * Code-behind for the WPF control that shows trace messages collected by the shared
 * RTCDebugViewDataModel singleton. The constructor hands the model its dispatcher and itself,
 * binds the list to the model's collection, and fills a combo box with trace levels, preselecting
 * the Logger's current level. A mouse handler on the list shows one entry's full message. Key
 * presses in the filter box reapply the model's filter. Picking a level in the combo box changes
 * the shared Logger switch and announces the change.
 */
namespace com.ibm.team.foundation.debugsupport
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Diagnostics;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui;

    /// <summary>
    /// RTCDebugView - Place this in an appropriate ToolWindowPane in Visual Studio 
    /// to view RTC messages.
    /// </summary>
    public partial class RTCDebugView : UserControl
    {
        RTCDebugViewDataModel rtcDebugViewDataModel;
        public RTCDebugView()
        {
            InitializeComponent();
            this.rtcDebugViewDataModel = RTCDebugViewDataModel.Instance;
            // This must run before messages arrive, because the model queues each addition through
            // this control's dispatcher and reads the list through this view.
            this.rtcDebugViewDataModel.Initialize(this.Dispatcher, this);
            this.ListView_Snapshots.DataContext = this.rtcDebugViewDataModel._rtcLogCollection;
            this.DataContext = this.rtcDebugViewDataModel;
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            this.TraceComboBox.Items.Clear();
            // Each of the five TraceLevel values becomes an item whose Content is the enum value
            // itself, which the selection handler unboxes back into a level.
            foreach (TraceLevel tl in new TraceLevel[] { TraceLevel.Error, 
                                                       TraceLevel.Info,
                                                       TraceLevel.Off,
                                                       TraceLevel.Verbose,
                                                       TraceLevel.Warning })
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = tl;
                this.TraceComboBox.Items.Add(comboBoxItem);
                if (Logger.DefaultInstance.LastKnownTraceSwitch.Level == tl)
                {
                    this.TraceComboBox.SelectedItem = comboBoxItem;
                }
            }

        }

        /// <summary>
        /// Walks from the element under the mouse up the visual tree, and shows the list's selected
        /// log only when a ListViewItem is found on the way. Clicks outside any row therefore do
        /// nothing.
        /// </summary>
        private void ShowText(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement o = sender as FrameworkElement;

            if (null == o)
            {
                return;
            }

            DependencyObject temp = e.OriginalSource as DependencyObject;

            while (null != temp)
            {
                if (temp is ListViewItem)
                {
                    break;
                }
                else
                {
                    temp = VisualTreeHelper.GetParent(temp);
                }
            }

            if (temp == null)
            {
                return;
            }

            RTCLog s = this.ListView_Snapshots.SelectedItem as RTCLog;
            if (s != null)
            {
                MessageDialog.Info("Log Message ", s.Message);
            }
        }

        private void filterTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Rebuilds the view's filter from the model's current FilterText; an empty text
            // removes filtering.
            rtcDebugViewDataModel.applyFilter();
        }

        private void ZipLogFiles_Click(Object sender, RoutedEventArgs e)
        {
            SaveLogFiles.SaveLogs(sender, e, false);
        }

        private void TraceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the selected item's content is not a TraceLevel, the current level is kept.
            // Otherwise the chosen level goes to the shared Logger switch, which RTCTrace also
            // consults, and which stops collection entirely when set to Off.
            Logger.DefaultInstance.LastKnownTraceSwitch.Level = (((sender as ComboBox).SelectedItem as ComboBoxItem).Content as TraceLevel?) ?? Logger.DefaultInstance.LastKnownTraceSwitch.Level;
            Logger.DefaultInstance.RaiseLogLevelChanged();
        }

        /// <summary>
        ///  Open help page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.rtcdebugview);
        }
    }
}
