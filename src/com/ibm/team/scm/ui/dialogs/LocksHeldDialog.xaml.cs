/*
 * Shows a modal dialog listing file locks grouped by the contributor who holds them. It either
 * asks whether to acquire or release locks, or warns that locks were held. Each public constructor
 * chains to a private one, which sets the icon, stores the lock reports and builds the contributor
 * tree; the public constructor then sets the texts and buttons. Building the tree walks each
 * stream, component and versionable lock report and records a key per lock under its contributor.
 * Keys become names through LockedResourcesCache, or through names looked up from SyncCache. The
 * chosen button is kept in a field and returned once the modal window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.rest.client.locks;
using System.Drawing;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.scm.ui.dialogs
{
    public partial class LocksHeldDialog
    {
        /// <summary>
        /// One locked file as shown in the tree, carrying names rather than item ids.
        /// </summary>
        public class LockData
        {
            public string FileName { get; set; }
            public string ComponentName { get; set; }
            public string StreamName { get; set; }

            public LockData(string fileName, string componentName, string streamName)
            {
                this.FileName = fileName;
                this.ComponentName = componentName;
                this.StreamName = streamName;
            }

            /// <summary>
            /// Secondary text for a tree entry: the resource format string receives the stream name
            /// as argument 0 and the component name as argument 1.
            /// </summary>
            public string Decorator
            {
                get
                {
                    return String.Format(SCMUILibraryResources.LocksWereHeld_Decorator, StreamName, ComponentName);
                }
            }
        }

        /// <summary>
        /// Tree node for one lock holder; Locks is an observable collection, so a tree bound to it
        /// sees items as they are added.
        /// </summary>
        public class ContributorData
        {
            public String ContributorName { get; set; }
            public ObservableCollection<LockData> Locks { get; set; }

            public ContributorData(String contributorName)
            {
                this.ContributorName = contributorName;
                this.Locks = new ObservableCollection<LockData>();
            }
        }

        /// <summary>
        /// Maps a contributor item id to the set of lock keys it holds. A key is file id, component
        /// id and stream id joined with no separator, and the set drops a lock reported twice for
        /// the same contributor.
        /// </summary>
        private Dictionary<string, HashSet<string>> Contributor2LockKeys;
        /// <summary>
        /// Starts as Cancel, so closing the window without pressing OK, Yes or No makes
        /// ShowLocksHeldDialog return Cancel.
        /// </summary>
        private MessageBoxResult dialogResult = MessageBoxResult.Cancel;
        /// <summary>
        /// Maps a lock key to names built from SyncCache; used only when LockedResourcesCache has
        /// no entry for that key.
        /// </summary>
        private Dictionary<string, LockData> lockDataDictionary = new Dictionary<string, LockData>();
        /// <summary>
        /// Bound as the tree's DataContext and rebuilt from scratch each time the lock dictionary
        /// is initialised.
        /// </summary>
        public ObservableCollection<ContributorData> Contributors;
        private StreamLockReportDTO[] locks;
        /// <summary>
        /// Height of the lock panel recorded at the last collapse, added back on the next
        /// expansion; it is 0 until the first collapse.
        /// </summary>
        private double prevHeight;

        /// <summary>
        /// New LocksHeldDialog construct to be used when acquire or releasing locks
        /// </summary>
        /// <param name="parent">Parent dependents object</param>
        /// <param name="locks">List of locks</param>
        /// <param name="toRelease">Release or acquiring?</param>
        /// <param name="message">If is release: view/*.* value is expected
        /// if not: <streamTagsString>"/" <componentTagsString>"/"<pathToFileOrFolder>value is expected</param>
        public LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, bool toRelease, String message)
            : this(parent, locks, SystemIcons.Question)
        {
            // The caller's view path or stream/component/path string is inserted into the matching
            // release or acquire message.
            if (toRelease)
            {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksToReleaseLabel;
                TextBlock_Message.Text = String.Format(SCMUILibraryResources.LocksHeldDialog_ReleaseLockMessage, message);
            }
            else
            {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksToAcquireLabel;
                TextBlock_Message.Text = String.Format(SCMUILibraryResources.LocksHeldDialog_AcquireLockMessage, message);
            }
            // Question mode: OK is hidden and Yes/No are shown, and the Remember box becomes
            // visible so the caller can read Remember after the dialog closes.
            RememberCheckBox.Visibility = Visibility.Visible;
            Button_OK.Visibility = Visibility.Hidden;
            Button_Yes.Visibility = Visibility.Visible;
            Button_No.Visibility = Visibility.Visible;
        }

        public LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, bool toDeliver)
            : this(parent, locks, SystemIcons.Warning)
        {
            // When toDeliver is true, the message texts are not changed here; otherwise they are
            // replaced with the locks-were-held texts.
            if (!toDeliver)
            {
                TextBlock_DetailsMessage.Text = SCMUILibraryResources.LocksWereHeldLabel;
                TextBlock_Message.Text = SCMUILibraryResources.LocksHeldDialog_LocksWereHeldMessage;
            }
        }

        private LocksHeldDialog(DependencyObject parent, StreamLockReportDTO[] locks, Icon icon)
        {
            // Must run first, because the named controls used below are created by
            // InitializeComponent.
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            // Converts the GDI system icon handle into a WPF bitmap and sizes the image control to
            // the bitmap's own width and height.
            BitmapSource iconBitmapSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            Image_Message.Width = iconBitmapSource.Width;
            Image_Message.Height = iconBitmapSource.Height;
            Image_Message.Source = iconBitmapSource;

            // Stored before the lock dictionary is built, since both InitialiseLockDicntionary and
            // AddIntoContributor2LockKeys read this field.
            this.locks = locks;

            InitialiseLockDicntionary();

            // Starts collapsed: only the show-details button is visible and the lock panel is
            // hidden.
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Hidden;
            StackPanel_Locks.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Adds a caller-supplied element to row 2, columns 1 and 2 of the layout grid, with 10
        /// units of margin above and below. Each call adds another element to the same cell.
        /// </summary>
        public void SetDialogContent(FrameworkElement extraContent)
        {
            extraContent.Margin = new Thickness(0, 10, 0, 10);
            LayoutRoot.Children.Add(extraContent);
            Grid.SetRow(extraContent, 2);
            Grid.SetColumn(extraContent, 1);
            Grid.SetColumnSpan(extraContent, 2);
        }


        /// <returns>OK, Yes, No or Cancel</returns>
        public MessageBoxResult ShowLocksHeldDialog()
        {
            // Blocks until the window closes; by then a button handler may have replaced
            // dialogResult.
            WPFUtil.ShowModalDialog(this);

            return dialogResult;
        }

        private void OnClick_Button_OK(object sender, RoutedEventArgs e)
        {
            // The choice is recorded before DialogResult is set, because setting DialogResult
            // closes a modally shown window and ShowLocksHeldDialog then returns the stored value.
            dialogResult = MessageBoxResult.OK;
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

        public bool Remember
        {
            get
            {
                // IsChecked is nullable; an indeterminate (null) state counts as false.
                return RememberCheckBox.IsChecked.GetValueOrDefault() == true;
            }
        }


        /// <summary>
        /// Works in two passes. The first collects lock keys per contributor, which also fills
        /// lockDataDictionary; the second resolves contributor and file names into Contributors. A
        /// null lock array, or null component or versionable lists, add nothing, which leaves an
        /// empty tree.
        /// </summary>
        private void InitialiseLockDicntionary()
        {
            Contributor2LockKeys = new Dictionary<string, HashSet<string>>();

            // Ok, prepare us some shortcuts
            if (locks != null)
            {
                foreach (StreamLockReportDTO rLock in locks)
                {
                    string streamItemId = rLock.StreamItemId;
                    if (rLock.ComponentLockReports == null)
                        continue;
                    foreach (ComponentLockReportDTO componentLock in rLock.ComponentLockReports)
                    {
                        string componentItemId = componentLock.ComponentItemId;
                        if (componentLock.VersionableLocks == null)
                            continue;
                        foreach (VersionableLockDTO versionableLock in componentLock.VersionableLocks)
                        {
                            string fileId = versionableLock.VersionableItemId;
                            string contributorId = versionableLock.ContributorItemId;

                            AddIntoContributor2LockKeys(contributorId, fileId, componentItemId, streamItemId);
                        }
                    }
                }
            }

            // Ok, then populate with names
            Contributors = new ObservableCollection<ContributorData>();
            foreach (KeyValuePair<string, HashSet<string>> kvPair in Contributor2LockKeys)
            {
                LockedResourcesCache cache = LockedResourcesCache.Instance;
                bool valueFromCache = false;
                // valueFromCache reports whether the name came from the cache. On a miss the
                // repository client is queried, and if it returns null the name from this lookup
                // is kept.
                string contributorName = cache.GetContributorName(kvPair.Key, ref valueFromCache);

                if (!valueFromCache)
                {
                    // Ok, cache missed.  Get resource name in an unsafe manner.
                    TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
                    com.ibm.team.repository.Contributor contributor = client.GetContributor(kvPair.Key);
                    if (contributor != null)
                    {
                        contributorName = contributor.Name;
                    }
                }

                ContributorData contributorData = new ContributorData(contributorName);

                contributorData.Locks = new ObservableCollection<LockData>();
                foreach (string lockKey in kvPair.Value)
                {
                    LocksHeldDialog.LockData lockData = null;

                    // The shared cache is tried first with the same concatenated key. A miss falls
                    // back to the SyncCache-based entry, and a key found in neither is left out of
                    // the list.
                    LockedResourcesCache.LockedResourcesInfo teamLockInfo = cache.GetTeamLockInfo(lockKey);
                    if (teamLockInfo != null)
                    {
                        lockData = new LocksHeldDialog.LockData(teamLockInfo.FileName, teamLockInfo.ComponentName, teamLockInfo.StreamName);
                    }
                    else
                    {
                        this.lockDataDictionary.TryGetValue(lockKey, out lockData);
                    }

                    if (lockData != null)
                        contributorData.Locks.Add(lockData);
                }

                // Added even when none of its locks resolved to names, so a contributor can appear
                // with no children.
                Contributors.Add(contributorData);
            }

            // The binding is set only after the collection has been filled.
            TreeView_Locks.DataContext = Contributors;
        }

        /// <summary>
        /// Expanding grows the window by the panel height recorded at the last collapse. Before any
        /// collapse prevHeight is 0, so Height is just pinned to ActualHeight.
        /// </summary>
        private void OnClick_Button_Details1(object sender, RoutedEventArgs e)
        {
            Button_Details1.Visibility = Visibility.Hidden;
            Button_Details2.Visibility = Visibility.Visible;
            StackPanel_Locks.Visibility = Visibility.Visible;
            Height = ActualHeight + prevHeight;
        }

        private void AddIntoContributor2LockKeys(string contributorId, string fileId, string componentId, string streamId)
        {
            // For example, file F1, component C1 and stream S1 give the key F1C1S1; the same
            // string is used later to query LockedResourcesCache.
            string lockKey = fileId + componentId + streamId;

            HashSet<string> dict;
            // The first lock for this contributor creates its set, and later ones are added to it;
            // the set ignores a repeated key.
            if (!Contributor2LockKeys.TryGetValue(contributorId, out dict))
            {
                dict = new HashSet<string>();
                dict.Add(lockKey);
                Contributor2LockKeys[contributorId] = dict;
            }
            else
            {
                dict.Add(lockKey);
            }

            /* Map locks to human readable strings. */
            SyncCache cache = SyncCache.Instance;
            string fileName = cache.GetVersionableName(componentId, fileId);
            string componentName = cache.GetComponentName(componentId);
            // The stream id itself is shown if no report in locks carries this stream id;
            // otherwise the stream name from the first matching report is used.
            string streamName = streamId; // this is the worst case scenario
            // If possible, replace streamName with the real name
            if (locks != null)
            {
                foreach (StreamLockReportDTO rLock in locks)
                {
                    if (rLock.StreamItemId.Equals(streamId))
                    {
                        streamName = rLock.StreamName;
                        break;
                    }
                }
            }

            LockData data = new LockData(
                                fileName,             /* File name */
                                componentName,        /* Component name */
                                streamName);          /* Stream name */
            // Overwrites any earlier entry, so a key reported by several contributors keeps the
            // names from the last one processed.
            lockDataDictionary[lockKey] = data;
        }


        private void OnClick_Button_Details2(object sender, RoutedEventArgs e)
        {
            // The panel height is read while the panel is still visible, then the window shrinks
            // by it. For a 150-unit panel, Height drops by 150 and the next expansion adds 150
            // back.
            prevHeight = StackPanel_Locks.ActualHeight;
            Button_Details1.Visibility = Visibility.Visible;
            Button_Details2.Visibility = Visibility.Hidden;
            StackPanel_Locks.Visibility = Visibility.Hidden;
            Height = ActualHeight - prevHeight;
        }
    }
}
