/*
 * Lists flow targets in a dialog and lets the caller know which button closed it. History stores
 * the selected item's id in Result. Search Again sets closeDialog to false. OK leaves both values
 * as they are. The History button is enabled only while exactly one row is selected.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.status;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.itemssources;
namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for FoundInFlows.xaml
    /// </summary>
    public partial class FoundInFlows : RTCDialog
    {
        private FlowTargetWorkingCopy[] flowTargetWorkingcopies;
        public string Result { get; private set; } 

        public bool? closeDialog { get; private set; }

        public FoundInFlows(FlowTargetWorkingCopy[] flowTargets)
        {
            InitializeComponent();
            // Keeps the list's selection in step with the current item of its items collection.
            _List.IsSynchronizedWithCurrentItem = true;
            // Starts as true, so any way of closing other than Search Again reports true.
            closeDialog = true;
            foreach (FlowTargetWorkingCopy flowTarget in flowTargets)
            {
                new ListBox_FlowTargetDetailItem(flowTarget);
                // The list holds the FlowTargetWorkingCopy objects themselves, so History_Click
                // can cast SelectedItem back to that type.
                _List.Items.Add(flowTarget);
            }
            _List.SelectionChanged += new SelectionChangedEventHandler(_List_SelectionChanged);
            // Disabled until the selection handler sees exactly one selected row.
            History.IsEnabled = false;
            this.flowTargetWorkingcopies = flowTargets;
        }

        void _List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            History.IsEnabled = (listBox.SelectedItems != null && listBox.SelectedItems.Count == 1);
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            if (_List.SelectedItem != null)
            {
                // If nothing is selected, Result keeps its earlier value, which is null unless
                // something set it before.
                Result = (_List.SelectedItem as FlowTargetWorkingCopy).ItemId;
            }
            this.Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SearchAgain_Click(object sender, RoutedEventArgs e)
        {
            // This is the only place that sets closeDialog to false.
            closeDialog = false;
            this.Close();
        }
    }
}
