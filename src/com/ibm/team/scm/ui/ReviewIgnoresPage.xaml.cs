/*
 * Runs the ignore-review page of a share wizard. On load it adds one tree item for each share
 * root. It then scans every .jazzignore under those roots on a worker and collects the
 * brace-delimited patterns that follow ignore keys, falling back to the wizard's default patterns
 * when a root yields none. MasterPatternList keeps every known pattern, and FilteredPatternList,
 * bound to the list view, keeps only those related to the tree's current selection. Files and
 * folders matched by a pattern are drawn red, and unmatched ones are collapsed unless the show
 * check box is set. Changes to the filtered list rebuild the tree through a collection-changed
 * handler, and Finish writes MasterPatternList out as ignore files before returning the wizard
 * output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.rest.client.resource;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Interaction logic for ReviewIgnoresPage.xaml
    /// </summary>
    public partial class ReviewIgnoresPage : OverridePageFunction
    {
        /// <summary>
        /// Name of the ignore file that is searched for at every depth under each share root.
        /// </summary>
        const string JAZZIGNORE_FILE = ".jazzignore";
        /// <summary>
        /// Model property that the "Pattern" column header is mapped to before sorting.
        /// </summary>
        private const string COLUMN_NAME = "Name";
        private ShareWizardInput wizardInput;
        private IList<string> shareRoots;
        /// <summary>
        /// Every pattern found on disk, taken from the defaults or added in the ignore dialog; this
        /// list is what Finish writes out.
        /// </summary>
        public List<Pattern> MasterPatternList = new List<Pattern>();
        public WorkerThreadObservableCollection<Pattern> FilteredPatternList = new WorkerThreadObservableCollection<Pattern>();
        /// <summary>
        /// Maps each share root path to its top-level tree item, compared as paths; iterated
        /// whenever the whole tree is refreshed or its visibility mode changes.
        /// </summary>
        private Hashtable roots = new Hashtable(new com.ibm.team.foundation.core.io.ResilientPathComparer());
        /// <summary>
        /// Maps folder paths to tree items so initial selections can be found by path; it is
        /// cleared once loading completes.
        /// </summary>
        private Hashtable folders = new Hashtable(new com.ibm.team.foundation.core.io.ResilientPathComparer());
        /// <summary>
        /// Kept in a field so the same delegate can be detached and reattached around filter
        /// rebuilds and on unload.
        /// </summary>
        private NotifyCollectionChangedEventHandler PatternListChangeHandler;

        /// <summary>
        /// Initializes a new instance of the ReviewIgnoresPage class
        /// </summary>
        public ReviewIgnoresPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
        {
            this.InitializeComponent();

            // The list view shows only the filtered patterns, and sorting acts on the view's Items
            // rather than on this collection.
            patternListView.ItemsSource = FilteredPatternList;

            // Keeps share roots already set on the output; otherwise copies the input's roots.
            wizardOutput.ShareRoots = wizardOutput.ShareRoots ?? wizardInput.ShareRoots;
            // The output object is the data context and is handed back as the wizard data on
            // Finish.
            DataContext = wizardOutput;
            this.wizardInput = wizardInput;
            shareRoots = wizardOutput.ShareRoots;
            if (wizardInput.ShareType == ShareTypes.FOLDER)
            {
                this.WindowTitle = SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
            }

            // Back is disabled when the wizard runs in review-ignores mode.
            backButton.IsEnabled = !wizardInput.ReviewIgnores;
        }

        //
        //  Calculates master list of patterns
        //
        //  worker thread - don't touch UI
        //
        private IList<Pattern> ComputeInitialPatternList(object nullObject, IProgressMonitor monitor)
        {
            // Runs on a worker thread. For each root it reads every ignore file line by line and
            // returns all patterns in root order, with any defaults appended per root.
            List<Pattern> currPatternList = new List<Pattern>();

            // Each root accounts for 10 units of work: 5 after the directory search, 4 after
            // parsing and 1 after its results are added.
            monitor.BeginWork(SCMUILibraryResources.SEARCHING_IGNORE_RULES, 10 * shareRoots.Count);
            try
            {

                foreach (string root in shareRoots)
                {
                    IList<Pattern> resultPatternList = new List<Pattern>();
                    IList<Pattern> subPatternList = new List<Pattern>();
                    // If this search throws, the exception leaves the method; the finally block
                    // still ends the monitor.
                    string[] ignoreFiles = Directory.GetFiles(root, JAZZIGNORE_FILE, SearchOption.AllDirectories);
                    monitor.Worked(5);

                    // Matches the first brace-enclosed run on a line, e.g. "  {*.class} \" yields
                    // "{*.class}", which is trimmed to "*.class" below.
                    Regex patternCollect = new Regex("\\{[^\\}]*\\}");

                    foreach (string f in ignoreFiles)
                    {
                        StreamReader streamReader = new StreamReader(f);
                        String scope = null;
                        String line = null;
                        while ((line = streamReader.ReadLine()) != null)
                        {
                            // Lines are read for patterns only after a recognized key has set a
                            // scope. This check runs before the key test, so a brace pattern on a
                            // later key line takes the scope that was in force before that line.
                            if (scope != null)
                            {
                                String matched = patternCollect.Match(line).Value;
                                if (matched != string.Empty)
                                {
                                    // Built from the trimmed text, the current scope, the root and
                                    // the ignore file it came from.
                                    Pattern pattern = new Pattern(wizardInput.Sandbox, matched.Trim(new char[]{'{', '}'}), scope, root, f);
                                    resultPatternList.Add(pattern);
                                    // In review mode this also counts patterns whose ignore file
                                    // sits in one of the listed subdirectories; that count decides
                                    // below whether defaults are added.
                                    if (wizardInput.ReviewIgnores && ResilientPath.Contains(wizardInput.SubDirectoriesList, ResilientPath.GetDirectoryName(f), true))
                                    {
                                        subPatternList.Add(pattern);
                                    }
                                }
                            }
                            // Both keys give recursive scope. They are tested before plain
                            // "core.ignore", which is a prefix of "core.ignore.recursive" and
                            // would otherwise catch it.
                            if (line.StartsWith("core.global.ignore")
                                    || line.StartsWith("core.ignore.recursive"))
                            {
                                scope = "directory-recursive";
                            }
                            else if (line.StartsWith("core.ignore"))
                            {
                                scope = "directory-local";
                            }
                        }
                        streamReader.BaseStream.Close();
                    }
                    monitor.Worked(4);
                    // Defaults are added when the root has no patterns on disk, or in review mode
                    // when none came from the listed subdirectories. Only defaults whose directory
                    // lies within this root are appended, alongside any patterns read from disk.
                    if (resultPatternList.Count == 0 || (wizardInput.ReviewIgnores && (subPatternList.Count == 0)))
                    {
                        if (wizardInput.DefaultIgnoreList != null)
                        {
                            foreach (Pattern defaultPattern in wizardInput.DefaultIgnoreList)
                            {
                                if (ResilientPath.IsSameOrChildOf(defaultPattern.Directory, root))
                                {
                                    resultPatternList.Add(defaultPattern);
                                }
                            }
                        }
                    }
                    currPatternList.AddRange(resultPatternList);
                    monitor.Worked(1);
                }
            }
            finally
            {
                // Ends progress reporting whether the scan succeeds or throws.
                monitor.Done();
            }

            return currPatternList;
        }

        //
        // sorting
        //
        private GridViewColumnHeader lastHeader;
        /// <summary>
        /// Together with lastHeader, remembers the previous click: clicking the same header again
        /// flips the direction, and a different header starts ascending.
        /// </summary>
        private ListSortDirection lastDirection;
        private void patternListView_ColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Clicks that do not come from a column header give null; a header with no Column,
            // such as the filler beyond the last column, is also ignored.
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header != null && header.Column != null)
            {
                ListSortDirection direction;
                if (header == lastHeader)
                {
                    if (lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }

                // Column name not the same as exposed in the model
                string sortBy = header.Column.Header as string;
                // Any other header text is used unchanged as the property name.
                if (sortBy == "Pattern")
                {
                    sortBy = COLUMN_NAME;
                }

                Sort(sortBy, direction);

                lastHeader = header;
                lastDirection = direction;
            }
        }

        /// <summary>
        /// Replaces any earlier sort with a single description on the named Pattern property;
        /// Refresh re-applies the view order.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            patternListView.Items.SortDescriptions.Clear();
            SortDescription sortDescription = new SortDescription(sortBy, direction);
            patternListView.Items.SortDescriptions.Add(sortDescription);
            patternListView.Items.Refresh();
        }

        /// <summary>
        /// Raised when the filtered list changes, for example after Remove or the ignore dialog.
        /// Each root's tree is rebuilt from MasterPatternList so the red marks follow the current
        /// patterns, then the show-all or show-ignored visibility is reapplied.
        /// </summary>
        private void PatternList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            patternListView.Items.Refresh();
            foreach (String root in roots.Keys)
            {
                TreeViewItem rootItem = roots[root] as TreeViewItem;
                // AddItem reuses existing items by path, so colors are updated in place rather
                // than duplicated; it also resets each item's visibility, which is why a show mode
                // is reapplied next.
                PopulateChildren(root, rootItem.Items, false);
                if (showCheck.IsChecked == true)
                {
                    ShowAll(rootItem.Items);
                }
                else
                {
                    ShowIgnored(rootItem.Items);
                }
            }
        }

        private void pattern_Changed(Object sender, RoutedEventArgs e)
        {
            removeButton.IsEnabled = true;
        }

        private void remove_Clicked(Object sender, RoutedEventArgs e)
        {
            // The selection is copied first, because removing items from the bound list changes
            // SelectedItems during the loop.
            ArrayList selectedItems = new ArrayList();
            selectedItems.AddRange(patternListView.SelectedItems);
            foreach (Pattern pattern in selectedItems)
            {
                // Master is updated first, so the tree rebuild triggered by the filtered removal
                // already excludes this pattern.
                MasterPatternList.Remove(pattern);
                FilteredPatternList.Remove(pattern);
            }
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            WizardReturnEventArgs args = new WizardReturnEventArgs(WizardResult.Canceled, null);
            // A canceled result carries no data.
            OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(args));
        }

        private void finishButton_Click(object sender, RoutedEventArgs e)
        {
            // make sure that all the patterns are added
            IgnoreUnignoreUtility.CreateIgnoreFiles(MasterPatternList, shareRoots);

            // The data context is the ShareWizardOutput set in the constructor.
            WizardReturnEventArgs args = new WizardReturnEventArgs(WizardResult.Finished, (ShareWizardOutput) DataContext);
            OverrideOnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardReturnEventArgs>(args));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Explicit selected items take precedence; otherwise the selected share roots are used
            // as the starting selection.
            List<string> selectedItems = new List<string>();
            if (wizardInput.SelectedItems != null)
            {
                selectedItems.AddRange(wizardInput.SelectedItems);
            }
            else
            {
                selectedItems.AddRange(wizardInput.SelectedShareRoots);
            }

            // Root items are added before the scan so the tree shows at once; their children are
            // filled in only after the patterns are known.
            foreach (String root in shareRoots)
            {
                TreeViewItem rootItem = AddRootItem(root);
                roots.Add(root, rootItem);
            }

            List<string> initialSelections = getInitialSelections(selectedItems);
            if (initialSelections == null)
            {
                // Since selectedItems is never null here, this fallback applies only if
                // getInitialSelections returns null; the cast itself gives null when shareRoots is
                // not a List<string>.
                initialSelections = shareRoots as List<string>; // pretend top level projects clicked
            }

            MasterPatternList.Clear();
            FilteredPatternList.Clear();

            OperationRunner<object, IList<Pattern>> ignoreListPatternRunner = null;
            IProgressViewer viewer;
            // Uses a progress dialog when the client UI supports multiple threads, and the page's
            // status bar otherwise.
            if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI())
            {
                // run in a modal progress dialog
                viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.Dispatcher, SCMUILibraryResources.SEARCHING_IGNORE_RULES);
                ignoreListPatternRunner = new OperationRunner<object, IList<Pattern>>(viewer);

            }
            else
            {
                // run with statusBar progress indicator
                ignoreListPatternRunner = new OperationRunner<object, IList<Pattern>>(statusBar);
            }

            // The first delegate computes the patterns on a worker. The second receives the
            // result, the cancel flag and any error, and performs every UI update.
            ignoreListPatternRunner.Run(
                    delegate(object nullObject, IProgressMonitor monitor)
                    {
                        return ComputeInitialPatternList(nullObject, monitor);
                    },
                    null, // parameter 
                    delegate(object nullObject, IList<Pattern> result, bool isCancelled, Exception error)
                    {
                        // Finish is enabled here whatever the outcome, including after an error.
                        finishButton.IsEnabled = true;
                        try
                        {
                            if (error != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "ReviewIgnorePage::Window_Loaded: error computing initial patterns - " + error);
                            }

                            // After an error the result may be null; the lists then stay empty,
                            // but the tree is still built.
                            if (result != null)
                            {
                                // Master list of patterns
                                foreach (Pattern pattern in result)
                                {
                                    // Each pattern joins the master list. It is also shown if
                                    // canFilter accepts it for any initial selection; the break
                                    // stops at the first selection that accepts it.
                                    MasterPatternList.Add(pattern);

                                    // Pare down by selections
                                    if (initialSelections != null)
                                    {
                                        foreach (string selection in initialSelections)
                                        {
                                            if (canFilter(selection, pattern.Directory, pattern))
                                            {
                                                FilteredPatternList.Add(pattern);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Children are built only now, because the red marks depend on the
                            // complete master list.
                            foreach (String root in roots.Keys)
                            {
                                TreeViewItem rootItem = roots[root] as TreeViewItem;
                                PopulateChildren(root, rootItem.Items, false);
                            }

                            selectExpandShowInitialSels(initialSelections);

                            if (PatternListChangeHandler == null)
                            {
                                PatternListChangeHandler = new NotifyCollectionChangedEventHandler(PatternList_CollectionChanged);
                            }
                            // Attached only after the initial fill, so the adds above do not each
                            // trigger a tree rebuild.
                            FilteredPatternList.CollectionChanged += PatternListChangeHandler;

                            // ContextIdle defers clearing the programmatic-selection flag until
                            // queued rendering work has run; until then IsContentRendered is false
                            // and selection changes are ignored.
                            this.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    onContentRendered();
                                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                        }
                        catch (Exception e1)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "ReviewIgnorePage::Window_Loaded: error computing ignore pattern list " + e1);
                        }
                        finally
                        {
                            // don't need this anymore
                            folders.Clear();
                            // Hooked up only after the initial selections have been made.
                            shareTree.SelectedItemChanged += shareTree_SelectedItemChanged;
                            shareTree.Focus(); // if not set, will start with scroll bar focus (even though not enabled)
                        }
                        
                    });
        }

        /// <summary>
        /// Detaches the handler so list changes after unload no longer rebuild the tree.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PatternListChangeHandler != null)
            {
                FilteredPatternList.CollectionChanged -= PatternListChangeHandler;
            }
        }

        /// <summary>
        /// Makes every node under every root visible.
        /// </summary>
        private void show_Checked(object sender, RoutedEventArgs e)
        {
            foreach (String root in roots.Keys)
            {
                TreeViewItem rootItem = roots[root] as TreeViewItem;
                ShowAll(rootItem.Items);
            }
        }
        /// <summary>
        /// Collapses every node that is not red and has no visible child, at every depth.
        /// </summary>
        private void show_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (String root in roots.Keys)
            {
                TreeViewItem rootItem = roots[root] as TreeViewItem;
                ShowIgnored(rootItem.Items);
            }
        }

        /// <summary>
        /// False while selections are being set programmatically during load, until
        /// onContentRendered clears the flag.
        /// </summary>
        private bool IsContentRendered
        {
            get { return !shareTree.IsMultiselectProgramatically; }
        }

        private void shareTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (IsContentRendered == false) { return; }

            List<TreeViewItem> selectedTreeItems = shareTree.GetSelectedTreeViewItems();
            enableIgnoreButton(selectedTreeItems);

            // Need to turn off event handler, because filter applied while building list of children
            if (PatternListChangeHandler != null)
            {
                FilteredPatternList.CollectionChanged -= PatternListChangeHandler;
            }
            // Rebuilds the filter from scratch, adding each master pattern whose directory relates
            // to any selected item's path. canFilter's Contains check keeps a pattern from being
            // added twice when several selections match it.
            FilteredPatternList.Clear();
            foreach (TreeViewItem treeItem in selectedTreeItems)
            {
                foreach (Pattern item in MasterPatternList)
                {
                    string dataitem = treeItem.Tag as string;
                    if (canFilter(dataitem, item.Directory, item))
                    {
                        FilteredPatternList.Add(item);
                    }
                }
            }
            // Reattached after the rebuild, so a selection change alone never rebuilds the tree.
            if (PatternListChangeHandler != null)
            {
                FilteredPatternList.CollectionChanged += PatternListChangeHandler;
            }
        }

        private void Ignore_Clicked(object sender, RoutedEventArgs e)
        {
            // Collects each selected item's path and finds its root by walking up the parents; if
            // the selection spans several roots, the last root found is passed to the dialog.
            List<TreeViewItem> ignoredItems1 = shareTree.GetSelectedTreeViewItems();
            string[] selectedItems = new string[ignoredItems1.Count];
            string root = null;
            for (int i = 0; i < ignoredItems1.Count; ++i)
            {
                TreeViewItem treeItem = ignoredItems1[i];
                selectedItems[i] = treeItem.Tag as string;
                foreach (TreeViewItem item in roots.Values)
                {
                    treeItem = ignoredItems1[i];
                    // Climbs until it reaches this root item or leaves the tree; a null result
                    // means the item is not under this root.
                    while (treeItem != null && treeItem != item)
                    {
                        treeItem = treeItem.Parent as TreeViewItem;
                    }
                    if (treeItem == item)
                    {
                        root = treeItem.Tag as string;
                    }
                }
            }

            IgnoreListWindow ignoreListWindow = new IgnoreListWindow(null, root, selectedItems);
            // Feeding it the root.
            WPFUtil.ParentToWin32Window(ignoreListWindow);
            WPFUtil.ShowModalDialog(ignoreListWindow);
            // DialogResult is a nullable bool, and only true counts as accepted.
            if (ignoreListWindow.DialogResult == true)
            {
                // Add new patterns to list.
                foreach (Pattern pattern in ignoreListWindow.NewPatterns)
                {
                    MasterPatternList.Add(pattern);
                    // Master is updated first, so the change handler raised by this add rebuilds
                    // the tree including the new pattern.
                    FilteredPatternList.Add(pattern);
                }
            }
        }

        /// <summary>
        /// Post-order: children are processed first, so a non-red item stays visible when any of
        /// its children is still visible. Red items keep their visibility. For example, a plain
        /// folder holding a red file stays shown, while one holding only plain files collapses.
        /// </summary>
        void ShowIgnored(ItemCollection items)
        {
            foreach (TreeViewItem item in items)
            {
                ShowIgnored(item.Items);
                if (item.Foreground != Brushes.Red)
                {
                    item.Visibility = Visibility.Collapsed;
                    foreach (TreeViewItem childItem in item.Items)
                    {
                        if (childItem.Visibility == Visibility.Visible)
                        {
                            item.Visibility = Visibility.Visible;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shows every collapsed item at every depth and leaves colors unchanged.
        /// </summary>
        void ShowAll(ItemCollection items)
        {
            foreach (TreeViewItem item in items)
            {
                if (item.Visibility == Visibility.Collapsed)
                {
                    item.Visibility = Visibility.Visible;
                }
                ShowAll(item.Items);
            }
        }

        /// <summary>
        /// Collects the pattern names that apply to parentdir: "project-global" applies everywhere,
        /// "directory-recursive" applies when parentdir is the pattern's directory or below it, and
        /// "directory-local" applies only when the two are equal.
        /// </summary>
        void PopulateChildren(string parentdir, ItemCollection items, bool derived)
        {
            ArrayList dirlist = new ArrayList();
            ArrayList filelist = new ArrayList();
            ArrayList plist = new ArrayList();
            
            foreach (Pattern pattern in MasterPatternList)
            {
                if (pattern.Scope == "project-global")
                {
                    plist.Add(pattern.Name);
                }
                else if (pattern.Scope == "directory-recursive")
                {
                    if (ResilientPath.IsSameOrChildOf(parentdir, pattern.Directory))
                    {
                        plist.Add(pattern.Name);
                    }
                }
                else if (pattern.Scope == "directory-local")
                {
                    if (ResilientPath.Equals(parentdir, pattern.Directory)) 
                    {
                        plist.Add(pattern.Name);
                    }
                }
            }
            
            foreach (string name in plist)
            {
                try 
                {
                    // The .NET search-pattern match can return extra hits, so each hit is also
                    // checked with PathWildcard.IsMatch. A pattern the API rejects throws, and
                    // that throw is caught and traced.
                    string[] dirs = Directory.GetDirectories(parentdir, name);
                    foreach (string d in dirs)
                    {
                        if (PathWildcard.IsMatch(d, name))
                        {
                            dirlist.Add(d);
                        }
                    }
                    string[] files = Directory.GetFiles(parentdir, name);
                    foreach (string f in files)
                    {
                        if (PathWildcard.IsMatch(f, name))
                        {
                            filelist.Add(f);
                        }
                    }
                }
                catch (Exception e) 
                {
                    RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                }
            }

            // Every subdirectory and file on disk gets an item. The derived flag passes down, so
            // everything below a matched folder is red; e.g. pattern "bin" matching C:\p\bin makes
            // C:\p\bin\x.dll red.
            foreach (string d in Directory.GetDirectories(parentdir))
            {
                bool derived1 = (derived || dirlist.Contains(d));
                TreeViewItem item = AddItem(items, d, derived1);
                PopulateChildren(d, item.Items, derived1);
                // A plain folder is shown when any child ended up visible, so the path down to a
                // red item stays visible.
                foreach (TreeViewItem childItem in item.Items)
                {
                    if (childItem.Visibility == Visibility.Visible)
                    {
                        item.Visibility = Visibility.Visible;
                        break;
                    }
                }
                // Records the folder so initial selections can find it by path.
                folders[d] = item;
            }

            foreach (string f in Directory.GetFiles(parentdir))
            {
                bool derived1 = (derived || filelist.Contains(f));
                AddItem(items, f, derived1);
            }
        }

        TreeViewItem AddRootItem(string shareRoot)
        {
            // A root is always visible, whatever its mark.
            TreeViewItem item = AddItem(shareTree.Items, shareRoot, false);
            item.Visibility = Visibility.Visible;
            
            folders[shareRoot] = item;
            return item;
        }

        TreeViewItem AddItem(ItemCollection items, string path, bool ignore)
        {
            // Finds an existing child by exact Tag string or creates one. It then sets color and
            // visibility from ignore: red and visible, or the tree's foreground and collapsed.
            string name = ResilientPath.GetFileName(path);
            TreeViewItem item = null;
            foreach (TreeViewItem i in items)
            {
                if (i.Tag.ToString() == path)
                {
                    item = i;
                    break;
                }
            }
            if (item == null)
            {
                item = new TreeViewItem();
                item.Header = name;
                item.Tag = path;
                items.Add(item);
            }
            if (ignore)
            {
                item.Foreground = Brushes.Red;
                item.Visibility = Visibility.Visible;
            }
            else
            {
                item.Foreground = shareTree.Foreground;
                item.Visibility = Visibility.Collapsed;
            }
            return item;
        }

        private bool canFilter(string path1, string path2, Pattern item)
        {
            // True when the pattern is not already shown and ResilientPath reports a parent/child
            // relationship between the two paths.
            return (!FilteredPatternList.Contains(item)) && ResilientPath.IsParentChildRelationship(path1, path2);
        }

        private void recursivelyDisplayExpandParents(TreeViewItem node)
        {
            // stop at root (non-TreeViewItem)
            if (node == null) { return; }

            // Expands and shows each TreeViewItem ancestor. A top-level item's Parent is the tree
            // view itself, so the cast gives null and the recursion stops there.
            if (node.Parent != null)
            {
                TreeViewItem parent = node.Parent as TreeViewItem;
                if (parent != null)
                {
                    parent.IsExpanded = true;
                    parent.Visibility = System.Windows.Visibility.Visible;
                }
                recursivelyDisplayExpandParents(parent);
            }
        }

        private void selectExpandShowInitialSels(IList<string> initialSelections)
        {
            if (initialSelections == null) { return; }

            // Marks the selections below as programmatic, so shareTree_SelectedItemChanged ignores
            // them until onContentRendered runs.
            shareTree.IsMultiselectProgramatically = true;

            List<TreeViewItem> selectedTreeItems = new List<TreeViewItem>();
            foreach (string path in initialSelections)
            {
                // Only folders are recorded in the folders table, so a selected file path finds
                // nothing and is skipped.
                TreeViewItem treeViewItem = folders[path] as TreeViewItem;

                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                    treeViewItem.Visibility = System.Windows.Visibility.Visible;
                    selectedTreeItems.Add(treeViewItem);

                    recursivelyDisplayExpandParents(treeViewItem);
                }
            }

            enableIgnoreButton(selectedTreeItems);
        }

        private List<string> getInitialSelections(List<string> selectedItems)
        {
            // For each root whose properties say Shared, every selected item is returned at once.
            // Otherwise a root keeps the selected items inside it, or itself if there are none.
            // For example, with roots A and B and selection A\src, the result is [A\src, B].
            if (selectedItems == null)
            {
                return null;
            }

            /* All this does is feed the list of selected items to the UI. The ignores are calculated
             * as in JazzIgnoreUtility, through the disk.
             */
            List<string> myInitialSelections = new List<string>();
            foreach (string root in shareRoots)
            {
                ResourcePropertiesDTO rootProperties = (wizardInput.RootProperties != null) ? wizardInput.RootProperties[root] as ResourcePropertiesDTO : null;
                if ((rootProperties != null) && rootProperties.Shared)
                {
                    myInitialSelections.AddRange(selectedItems);
                    return myInitialSelections;
                }
                bool found = false;
                foreach (string item in selectedItems)
                {
                    if (ResilientPath.IsSameOrChildOf(item, root))
                    {
                        myInitialSelections.Add(item);
                        found = true;
                    }
                }
                if (!found)
                {
                    myInitialSelections.Add(root);
                }
            }
            return myInitialSelections;
        }

        private void enableIgnoreButton(List<TreeViewItem> selectedtreeItems)
        {
            // Ignore is disabled when any selected item is a top-level root, whose Parent is the
            // tree itself; it is enabled otherwise, including for an empty selection.
            if (selectedtreeItems == null) { return; }  // Not yet loaded

            ignoreButton.IsEnabled = true;
            foreach (TreeViewItem item in selectedtreeItems)
            {
                if (item.Parent == shareTree)
                {
                    ignoreButton.IsEnabled = false;
                    break;
                }
            }
        }

        #region for page-size content rendered
        /// <summary>
        /// Queued at ContextIdle from the load callback; after this, user selection changes rebuild
        /// the filter.
        /// </summary>
        private void onContentRendered()
        {
            shareTree.IsMultiselectProgramatically = false;
        }
        #endregion for page-size content rendered

    }

    /// <summary>
    /// Read-only pair of the wizard result and its data, passed back through OverrideOnReturn;
    /// Finish supplies the share output and Cancel supplies null.
    /// </summary>
    public class WizardReturnEventArgs
    {
        private WizardResult result;
        private Object data;

        public WizardReturnEventArgs(WizardResult result, Object data)
        {
            this.result = result;
            this.data = data;
        }

        public WizardResult Result { get { return this.result; } }

        public Object Data { get { return this.data; } }
    }
}
