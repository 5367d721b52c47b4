/*
 * Dialog that turns a set of ignored paths into ignore patterns and previews the files those
 * patterns match. The constructor seeds the pattern box, the extension label, the file list and
 * the ancestor choices from the paths. Each change of rule or scope calls RecomputeIgnores, which
 * rebuilds the patterns with LocatePatterns and repopulates the file list. Edits in the pattern
 * box go through a 700 ms timer, so the list is rebuilt once typing pauses. Pressing OK first runs
 * any pending timer tick, then builds NewPatterns with the same LocatePatterns logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Interaction logic for IgnoreListWindow.xaml
    /// </summary>
    public partial class IgnoreListWindow : Window
    {
        const String COMMA_SEPARATOR = ", ";
        const String ASTERISK_PREFIX = "*";

        /// <summary>
        /// Directory that the patterns and the ancestor entries are resolved against; when no
        /// sandbox is given, it falls back to the parent of the share directory.
        /// </summary>
        private string assumedSandbox;
        /// <summary>
        /// The paths passed in; LocatePatterns builds one candidate pattern from each of them on
        /// every recompute.
        /// </summary>
        private string[] originalIgnores;
        /// <summary>
        /// Restarted on every pattern keystroke, so RecomputeIgnores runs only after 700 ms without
        /// typing.
        /// </summary>
        private DispatcherTimer delayTimer;

        /// <summary>
        /// Stays an empty list unless OK is pressed while at least one file matches.
        /// </summary>
        private IList<Pattern> newPatterns = new List<Pattern>();
        public IList<Pattern> NewPatterns
        {
            get
            {
                return newPatterns;
            }
        }

        /// <summary>
        /// Collects the Tag string of each matched list item; a Tag that is not a string adds null.
        /// </summary>
        public IList<String> IgnoredFiles
        {
            get
            {
                IList<String> ignoredFiles = new List<String>();
                foreach (ListBoxItem item in fileListBox.MatchedFiles)
                {
                    ignoredFiles.Add(item.Tag as String);
                }

                return ignoredFiles;
            }
        }

        public IgnoreListWindow(String sandbox, String sharedir, String[] ignorepaths)
        {
            InitializeComponent();
            originalIgnores = ignorepaths;
            this.assumedSandbox = sandbox ?? ResilientPath.GetDirectoryName(sharedir);

            IList<String> extensions = new List<String>();

            for (int i = 0; i < ignorepaths.Length; i++)
            {
                String ignorepath = ignorepaths[i];

                //autofill pattern from the 1st ignore
                if (i == 0)
                    this.patternText.Text = ResilientPath.GetFileName(ignorepath);

                //count unique extensions
                String extension = this.GetExtension(ignorepath);
                // Keeps each label entry once: for a.dll, b.dll and a directory named obj, the
                // label reads "*.dll, obj".
                if (!extensions.Contains(extension))
                    extensions.Add(extension);

                fileListBox.AddListBoxItem(this.assumedSandbox, ignorepath);

                String sharesrc = ResilientPath.GetDirectoryName(sharedir);
                // Walks upward from the ignored path one directory at a time and stops at the
                // share directory's parent, offering each directory it passes as a scope. With
                // sandbox C:\s, share C:\s\proj and ignore C:\s\proj\bin\x.dll, it visits
                // C:\s\proj\bin and then C:\s\proj, adds the GetRelativePath form of both, and
                // stops at C:\s.
                while (!ResilientPath.Equals(ignorepath = ResilientPath.GetDirectoryName(ignorepath), sharesrc))
                {
                    String ancestor = ResilientPath.GetRelativePath(ignorepath, assumedSandbox);
                    // Skips an ancestor that is already listed, so paths sharing directories add
                    // each scope only once.
                    if (!ResilientPath.Contains(AncestorComboBox.Items, ancestor))
                        AncestorComboBox.Items.Add(ancestor);
                }
            }

            //sorts descending
            System.ComponentModel.SortDescription sd = new System.ComponentModel.SortDescription(".", System.ComponentModel.ListSortDirection.Descending);
            // Sorting on "." orders the items by their own text, and descending order puts a
            // deeper directory above its parent, e.g. proj\bin above proj.
            AncestorComboBox.Items.SortDescriptions.Add(sd);

            String[] extensionArray = new String[extensions.Count];
            extensions.CopyTo(extensionArray, 0);
            this.extLabel.Text = String.Join(COMMA_SEPARATOR, extensionArray);

            this.delayTimer = new DispatcherTimer();
            this.delayTimer.Interval = TimeSpan.FromMilliseconds(700);
            this.delayTimer.Tick += new EventHandler(delayTimer_Tick);
        }

        // RTC's patterns uses Path.GetExtension() as is but shows '*'+extension in UI.
        private String GetExtension(String path)
        {
            // A directory yields its own name and a file yields "*" plus its extension, e.g.
            // C:\s\a.dll gives "*.dll"; Directory.Exists checks the disk, so the result depends on
            // the path existing.
            return Directory.Exists(path) ? ResilientPath.GetFileName(path) : ASTERISK_PREFIX + ResilientPath.GetExtension(path);
        }

        private void ok_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // Runs a pending delayed recompute now, so the match count below reflects the latest
            // typed pattern.
            if (this.delayTimer.IsEnabled)
                TickRecomputeIgnores();

            // With no matches, NewPatterns keeps its earlier value.
            if (this.fileListBox.MatchedFiles.Count > 0)
                newPatterns = LocatePatterns();
            this.Close();
        }

        private void patternRadio_Checked(object sender, RoutedEventArgs e)
        {
            this.patternText.IsEnabled = true;
        }

        private void patternRadio_Unchecked(object sender, RoutedEventArgs e)
        {
            this.patternText.IsEnabled = false;
        }

        /// <summary>
        /// Event-handler form bound to UI events; it delegates to the parameterless recompute.
        /// </summary>
        private void RecomputeIgnores(object sender, RoutedEventArgs e)
        {
            RecomputeIgnores();
        }

        // time-consuming tasks are performed via Dispatcher.CurrentDispatcher.Invoke()
        // w/ DispatcherPriority.Background to enable async-refresh feature.
        private void RecomputeIgnores()
        {
            // Empties the preview first, so stale matches never show next to the new pattern set.
            this.fileListBox.ClearFiles();
            this.findLabel.Visibility = Visibility.Visible;

            // Invoke with Background priority runs the search on the current dispatcher after
            // higher-priority work and returns only when it has finished, so findLabel is hidden
            // after the list is filled.
            Dispatcher.CurrentDispatcher.Invoke(
                DispatcherPriority.Background,
                new System.Threading.ThreadStart(() =>
                {
                    IList<Pattern> patterns = LocatePatterns();
                    fileListBox.PopulateFiles(assumedSandbox, patterns);
                }));

            this.findLabel.Visibility = Visibility.Hidden;
        }

        private IList<Pattern> LocatePatterns()
        {
            IList<Pattern> patterns = new List<Pattern>();
            for (int i = 0; i < this.originalIgnores.Length; i++)
            {
                String ignorepath = this.originalIgnores[i];
                String basename = ResilientPath.GetFileName(ignorepath);
                // Stays empty when no rule radio is checked.
                String filepattern = String.Empty;

                if (this.nameRadio.IsChecked == true)
                    filepattern = basename;
                else if (this.extRadio.IsChecked == true)
                    filepattern = GetExtension(ignorepath);
                else if (this.patternRadio.IsChecked == true)
                    filepattern = this.patternText.Text;

                // Eclipse's IIgnoreService does not have any case/pattern like
                // "please ignore all ignorable files in $directory" yet.
                String typestr = "directory-local";

                if (this.globalRadio.IsChecked == true && this.AncestorComboBox.SelectedItem != null)
                {
                    // Recursive scope needs an ancestor to be selected; with none selected
                    // the pattern stays directory-local.
                    String ancestor = ResilientPath.Combine(assumedSandbox, this.AncestorComboBox.SelectedItem.ToString());
                    // Re-anchors the path at the chosen ancestor: with ancestor proj and ignore
                    // C:\s\proj\bin\x.dll, ignorepath becomes C:\s\proj\x.dll before the share
                    // root is looked up.
                    ignorepath = ResilientPath.Combine(ancestor, basename);
                    typestr = "directory-recursive";
                }

                // The duplicate check below compares this share root against each Pattern's
                // Directory.
                String resource = SandboxUtil.GetShareRoot(assumedSandbox, ignorepath);

                //for pattern, check if resource already has a pattern added in the same turn
                if (this.patternRadio.IsChecked == true)
                {
                    // In pattern mode every path gets the same typed text, so only the first path
                    // per resource yields a Pattern; three files under one share root give one
                    // Pattern.
                    Boolean found = false;
                    foreach (Pattern pattern in patterns)
                    {
                        if (ResilientPath.Equals(pattern.Directory, resource))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found) continue;
                }

                patterns.Add(new Pattern(this.assumedSandbox, filepattern, typestr, resource, ignorepath));
            }

            return patterns;
        }

        private void patternText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A disabled pattern box ignores text changes, so edits made while another rule is
            // selected never start the timer.
            if (sender is TextBox && !((TextBox)sender).IsEnabled)
                return;

            if (!this.delayTimer.IsEnabled)
            {
                delayTimer.Start();
            }
            else
            {
                // Stopping and starting again restarts the interval, so each keystroke pushes the
                // recompute another 700 ms later.
                delayTimer.Stop();
                delayTimer.Start();
            }
        }

        private void delayTimer_Tick(object sender, EventArgs e)
        {
            TickRecomputeIgnores();
        }

        private void TickRecomputeIgnores()
        {
            // Stopping first makes each run one-shot; otherwise the recompute would repeat every
            // 700 ms.
            this.delayTimer.Stop();
            RecomputeIgnores();
        }

        private void AncestorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new ancestor changes the recursive scope, so the preview is rebuilt.
            this.RecomputeIgnores();
        }
    }
}
