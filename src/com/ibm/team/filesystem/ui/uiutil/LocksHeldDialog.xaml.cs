/*
 * Shows a modal WPF dialog listing file locks held by contributors, grouped by contributor in a
 * tree, and reports which button closed it. The constructor switches the message, icon and buttons
 * between a plain warning with OK and a release question with Yes and No, then flattens the
 * stream, component and file lock reports into one set of lock keys per contributor. Each key is
 * looked up in LockedResourcesCache to build the LockData rows bound to the tree. Callers may add
 * extra content with SetDialogContent, then call ShowLocksHeldDialog, which returns the recorded
 * MessageBoxResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// Interaction logic for LocksHeldDialog.xaml
    /// </summary>
    public partial class LocksHeldDialog : RTCWindow
    {
        #region Properities
        /// <summary>
        /// Stays Cancel unless OK, Yes or No is clicked, so closing the window any other way makes
        /// ShowLocksHeldDialog return Cancel.
        /// </summary>
        private MessageBoxResult dialogResult = MessageBoxResult.Cancel;

        StreamLockReportDTO[] locks;
        /// <summary>
        /// Maps a contributor item id to that contributor's lock keys; the HashSet drops a key
        /// reported twice for the same contributor.
        /// </summary>
        Dictionary<string, HashSet<string>> Contributor2LockKeys;
        /// <summary>
        /// Built by InitialiseLockDicntionary and bound to the tree as its DataContext, one entry
        /// per contributor.
        /// </summary>
        public ObservableCollection<ContributorData> Contributors;
        #endregion

        #region Constructor
        /// <summary>
        /// toRelease chooses the question layout with Yes and No; otherwise only OK is shown with
        /// the warning icon.
        /// </summary>
        public LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, bool toRelease)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            System.Drawing.Icon iconHandle = SystemIcons.Warning;

            if (toRelease)
            {
                TextBlock_Message.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.LocksHeldDialog_ReleaseLockMessage;
                TextBlock_DetailsMessage.Text = com.ibm.team.scm.ui.resources.SCMUILibraryResources.LocksToReleaseLabel;
                Button_OK.Visibility = Visibility.Collapsed;
                Button_Yes.Visibility = Visibility.Visible;
                Button_No.Visibility = Visibility.Visible;


                iconHandle = SystemIcons.Question;
            }


            // Converts the Win32 system icon handle to a WPF bitmap and sizes the image control to
            // the bitmap's own size.
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHIcon(iconHandle.Handle,
                        System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            Image_Message.Width = bitmapSource.Width;
            Image_Message.Height = bitmapSource.Height;
            Image_Message.Source = bitmapSource;

            this.locks = locks;
            // Must follow the assignment of locks, since the grouping reads that field; a null
            // array yields an empty contributor list.
            InitialiseLockDicntionary();

            // The dialog opens with the lock tree collapsed and only the expand button visible.
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Collapsed;
            StackPanel_Locks.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Places the element in row 2 of the LayoutRoot grid, starting at column 1 and spanning
        /// two columns, with 10 units of space above and below.
        /// </summary>
        public void SetDialogContent(FrameworkElement extraContent)
        {
            Thickness margin = new Thickness(0, 10, 0, 10);
            extraContent.Margin = margin;


            LayoutRoot.Children.Add(extraContent);
            Grid.SetRow(extraContent, 2);
            Grid.SetColumn(extraContent, 1);
            Grid.SetColumnSpan(extraContent, 2);
        }

        /// <summary>
        /// Blocks until the window closes, then returns the result recorded by the button handler.
        /// </summary>
        public MessageBoxResult ShowLocksHeldDialog()
        {
            WPFUtil.ShowModalDialog(this);

            return dialogResult;
        }
        #endregion

        #region Event handlers
        private void OnClick_Button_OK(object sender, RoutedEventArgs e)
        {
            dialogResult = MessageBoxResult.OK;
            // Setting DialogResult closes the modal window, ending the wait in
            // ShowLocksHeldDialog.
            this.DialogResult = true;
        }

        private void OnClick_Button_Yes(object sender, RoutedEventArgs e)
        {
            dialogResult = MessageBoxResult.Yes;
            this.DialogResult = true;
        }

        private void OnClick_Button_No(object sender, RoutedEventArgs e)
        {
            dialogResult = MessageBoxResult.No;
            this.DialogResult = true;
        }
        #endregion

        #region Private Methods
        private void InitialiseLockDicntionary()
        {
            Contributor2LockKeys = new Dictionary<string, HashSet<string>>();

            // Null arrays at the stream, component or lock level are skipped instead of iterated.
            if (locks != null)
            {
                foreach (StreamLockReportDTO stream in locks)
                {
                    string streamId = stream.StreamItemId;

                    if (stream.ComponentLockReports != null)
                    {
                        foreach (ComponentLockReportDTO component in stream.ComponentLockReports)
                        {
                            string componentId = component.ComponentItemId;

                            if (component.VersionableLocks != null)
                            {
                                foreach (VersionableLockDTO file in component.VersionableLocks)
                                {
                                    string fileId = file.VersionableItemId;
                                    string contributorId = file.ContributorItemId;

                                    // A lock in stream S, component C on file F held by
                                    // contributor P adds the key F+C+S to P's set.
                                    AddIntoContributor2LockKeys(contributorId, fileId, componentId, streamId);
                                }
                            }
                        }
                    }

                }
            }

            // A contributor is added even if no key resolves in the cache, so it appears with an
            // empty Locks list.
            Contributors = new ObservableCollection<ContributorData>();
            foreach (KeyValuePair<string, HashSet<string>> entry in Contributor2LockKeys)
            {
                LockedResourcesCache cache = LockedResourcesCache.Instance;
                string contributorName = cache.GetContributorName(entry.Key);
                ContributorData contributorData = new ContributorData(contributorName);
                contributorData.Locks = new ObservableCollection<LockData>();
                foreach (string fileId in entry.Value)
                {
                    // Each stored key is passed as the lookup id; a null result leaves that lock
                    // out of the tree.
                    LockedResourcesCache.LockedResourcesInfo info = cache.GetTeamLockInfo(fileId);
                    if (info != null)
                    {
                        LockData lockData = new LockData(info.FileName, info.ComponentName, info.StreamName);
                        contributorData.Locks.Add(lockData);
                    }
                }
                Contributors.Add(contributorData);
            }

            TreeView_Locks.DataContext = Contributors;
        }


        public class LockData
        {
            public String FileName { get; set; }
            public String ComponentName { get; set; }
            public String StreamName { get; set; }
            public LockData(String fileName, String componentName, String streamName)
            {
                FileName = fileName;
                ComponentName = componentName;
                StreamName = streamName;
            }

            /// <summary>
            /// Fills the LocksWereHeld_Decorator resource format with the stream name as argument 0
            /// and the component name as argument 1.
            /// </summary>
            public String Decorator {
                 get{ return String.Format(com.ibm.team.scm.ui.resources.SCMUILibraryResources.LocksWereHeld_Decorator, StreamName, ComponentName); }
            }
        }

        public class ContributorData
        {
            public String ContributorName { get; set; }
            public ObservableCollection<LockData> Locks { get; set; }
            public ContributorData(String contributorName)
            {
                ContributorName = contributorName;
                Locks = new ObservableCollection<LockData>();
            }
        }
        #endregion

        /// <summary>
        /// Height of the lock panel captured when it was last collapsed; it is 0 until then, so the
        /// first expand adds nothing to the window height.
        /// </summary>
        private double prevHeight;
        //Event handler for Details Button
        private void OnClick_Button_Details1(object sender, RoutedEventArgs e)
        {
            //show lock files and hide details button
            Button_Details1.Visibility = Visibility.Collapsed;
            Button_Details2.Visibility = Visibility.Visible;

            StackPanel_Locks.Visibility = Visibility.Visible;
            // Example: if the panel was 150 high when collapsed from a 400-high window, leaving
            // 250, expanding restores 250 + 150 = 400.
            this.Height = this.ActualHeight + prevHeight;


        }
        /// <summary>
        /// Creates the contributor's set on first sight and adds to it afterwards; the key joins
        /// the three ids with no separator.
        /// </summary>
        private void AddIntoContributor2LockKeys(string contributorId, string fileId, string componentId,
            string streamId)
        {
            HashSet<string> LockKeys;
            if (!Contributor2LockKeys.TryGetValue(contributorId, out LockKeys))
            {
                LockKeys = new HashSet<string>()
                {
                    fileId + componentId + streamId
                };

                Contributor2LockKeys[contributorId] = LockKeys;
            }
            else
            {
                LockKeys.Add(fileId + componentId + streamId);
            }
        }
        //Event handler for Details Button
        private void OnClick_Button_Details2(object sender, RoutedEventArgs e)
        {
            //hide lock files and show details button
            prevHeight = StackPanel_Locks.ActualHeight;
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Collapsed;
            StackPanel_Locks.Visibility = Visibility.Collapsed;
            this.Height = this.ActualHeight - prevHeight;

        }
    }
}
