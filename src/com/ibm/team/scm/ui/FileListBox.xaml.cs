/*
 * Fills a list box with the directories and files that match a set of Pattern rules, each shown by
 * its path relative to the sandbox and tagged with its full path. PopulateFiles gathers the
 * matches from all rules first and then hands each path to AddListBoxItem. AddListBoxItem skips
 * paths already listed, so overlapping rules don't produce duplicate rows. MatchedFiles exposes
 * the list box's own item collection and ClearFiles empties it. PopulateFiles does not clear the
 * list first, so a fresh list needs ClearFiles beforehand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;

using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Interaction logic for FileListBox.xaml
    /// </summary>
    public partial class FileListBox : UserControl
    {
        public FileListBox()
        {
            InitializeComponent();
        }

        public void ClearFiles()
        {
            listBox.Items.Clear();
        }

        public ItemCollection MatchedFiles
        {
            get
            {
                return listBox.Items;
            }
        }

        /// <summary>
        /// Scope picks the search root and depth. "directory-recursive" searches the rule's
        /// directory and all subdirectories. "project-global" searches recursively from the sandbox
        /// share root for the rule's location. Any other scope searches only the rule's directory
        /// itself.
        /// </summary>
        public void PopulateFiles(string sandbox, IList<Pattern> rules)
        {
            ArrayList paths = new ArrayList();
            foreach (Pattern rule in rules)
            {
                string basePath = rule.Directory;
                SearchOption searchLevel = SearchOption.TopDirectoryOnly;
                if (rule.Scope == "directory-recursive")
                {
                    searchLevel = SearchOption.AllDirectories;
                }
                if (rule.Scope == "project-global")
                {
                    basePath = SandboxUtil.GetShareRoot(sandbox, rule.Location);
                    searchLevel = SearchOption.AllDirectories;
                }
                // If one rule fails (missing base directory, bad pattern, access denied), it is
                // traced as a warning and the loop goes on, so the other rules still add their
                // matches.
                try{
                    string[] dirs = Directory.GetDirectories(basePath, rule.Name, searchLevel);
                    foreach (string dir in dirs)
                    {
                        // Directory.GetDirectories already filters by rule.Name; PathWildcard then
                        // checks the returned full path again, and only entries passing both are
                        // kept.
                        if (PathWildcard.IsMatch(dir, rule.Name))
                            paths.Add(dir);
                    }

                    string[] files = Directory.GetFiles(basePath, rule.Name, searchLevel);
                    foreach (string file in files)
                    {
                        if (PathWildcard.IsMatch(file, rule.Name))
                            paths.Add(file);
                    }
                }
                catch (Exception e)
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                }
            }
            // Items are added only after every rule has been scanned, so one rule's failure never
            // leaves a half-added batch from later rules.
            foreach (string path in paths)
            {
                AddListBoxItem(sandbox, path);
            }
        }

        /// <summary>
        /// Duplicates are found by comparing each existing item's Tag (the full path) with path as
        /// exact, case-sensitive strings, scanning the whole list once per added path.
        /// </summary>
        public void AddListBoxItem(string sandbox, string path)
        {
            foreach (ListBoxItem i in listBox.Items)
            {
                if (i.Tag.ToString() == path)
                {
                    return;
                }
            }
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            ListBoxItem item = new ListBoxItem();
            // The visible label is the sandbox-relative path passed through
            // LabelUtil.AddLRMinFilePath; the full path stays in Tag for the duplicate check and
            // for callers.
            item.Content = LabelUtil.AddLRMinFilePath(fsClient.GetRelativePath(path, sandbox));
            item.Tag = path;
            listBox.Items.Add(item);
        }
    }
}
