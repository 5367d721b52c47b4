/*
 * Window for running a self-check, opening help, the shell and the about dialog, enabling pending
 * changes, saving logs and opening support links. Most actions delegate to the shared
 * Handler.DefaultInstance. Self-check results go into an observable collection bound to the list
 * view, so the view refreshes as rows are added. The message column is resized on load and on
 * every size change so it fills the width left by the other two columns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Drawing;
using AboutHelpApplication.resources;
using AboutHelpApplication.data;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui.wpf;

namespace AboutHelpApplication
{
    /// <summary>
    /// Interaction logic for GettingStarted.xaml
    /// </summary>
    public partial class GettingStarted : Window
    {
        /// <summary>
        /// Bound as ItemsSource once in the constructor; later runs only clear and refill this same
        /// instance, so the binding never has to be reset.
        /// </summary>
        private ObservableCollection<SelfCheckDataObject> SelfCheckObjects;
        Handler Instance;

        public GettingStarted()
        {
            InitializeComponent();
            // The icon is set only when the image lookup returns a URI; otherwise the window keeps
            // its default icon.
            System.Uri uri = ImageCollection.GetImageUri("rtc.ico");
            if (uri != null)
            {
                Icon = BitmapFrame.Create(uri);
            }
            SelfCheckObjects = new ObservableCollection<SelfCheckDataObject>();
            SelfCheckListView.ItemsSource = SelfCheckObjects;
            Instance = Handler.DefaultInstance;
        }
    
        /// <summary>
        /// Makes the list visible, then replaces its contents with fresh results. Clearing first
        /// keeps repeated runs from piling up duplicate rows.
        /// </summary>
        private void Run_Self_Check(object sender, RoutedEventArgs e)
        {
            SelfCheckListView.Visibility = Visibility.Visible;
            List<SelfCheckDataObject> tmpList = Instance.GetSelfCheckResult();
            SelfCheckObjects.Clear();
            foreach (SelfCheckDataObject o in tmpList)
            {
                SelfCheckObjects.Add(o);
            }
        }

        private void Window_Loaded_handler(object sender, RoutedEventArgs e)
        {
            ComputeDescriptionColumnSize();
        }

        private void Window_SizeChanged_Handler(object sender, RoutedEventArgs e)
        {
            ComputeDescriptionColumnSize();
        }

        /// <summary>
        /// The message column gets whatever width the status and category columns leave; a window
        /// 800 wide with columns of 60 and 140 gives 600.
        /// </summary>
        private void ComputeDescriptionColumnSize()
        {
            messageColumn.Width = this.ActualWidth - (statusColumn.Width + categoryColumn.Width);
        }

        private void Open_Team_Concert_Shell(object sender, RoutedEventArgs e)
        {
            Instance.OpenTeamConcertShell();
        }

        private void Open_User_Guide(object sender, RoutedEventArgs e)
        {
            Instance.OpenUserGuide();
        }

        private void Open_Online_Help(object sender, RoutedEventArgs e)
        {
            Instance.OpenOnlineHelp();
        }


        private void Open_About_Page(object sender, RoutedEventArgs e)
        {
            com.ibm.team.foundation.ui.dialogs.AboutRTC aboutDialog = new com.ibm.team.foundation.ui.dialogs.AboutRTC(null);
            WPFUtil.ShowModalDialog(aboutDialog);
        }

        /// <summary>
        /// Shows the link dialog when the batch run reports success, otherwise an error message box
        /// with a single OK button; either way the dialog is shown modally.
        /// </summary>
        private void Run_Enable_PC(object sender, RoutedEventArgs e)
        {
            Window dialog = null;
            if (Instance.RunEnablePCBatFile())
            {
                dialog = new LinkMessageDialog();
            }
            else
            {
                dialog = new com.ibm.team.foundation.ui.dialogs.BasicMessageDialog(null, AboutHelpApplicationResources.RATIONAL_TEAM_CONCERT, AboutHelpApplicationResources.PENDING_CHANGES_ENABLING_FAILED, SystemIcons.Error, com.ibm.team.foundation.ui.dialogs.BasicMessageDialog.OK, MessageBoxResult.OK);
            }
            dialog.ShowDialog();
        }

        private void Open_Forum_link(object sender, RoutedEventArgs e)
        {
            Instance.OpenForumLink();
        }

        private void Open_ReportBug_link(object sender, RoutedEventArgs e)
        {
            Instance.OpenReportBugLink();
        }

        private void Open_SaveLogFiles_link(object sender, RoutedEventArgs e)
        {
            com.ibm.team.foundation.ui.util.SaveLogFiles.SaveLogs(sender, e, true);
        }

        private void Exit_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
