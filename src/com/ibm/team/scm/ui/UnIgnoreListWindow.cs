/*
 * Builds the dialog in the constructor: it asks the filesystem client for the ignore patterns
 * behind the given paths, and each Jazz rule becomes a check box that is both placed in a
 * scrolling panel and recorded in ruleBoxes. OK sets DialogResult to true and Cancel closes
 * through IsCancel. The caller reads IgnoreRuleList after the window closes. That property walks
 * ruleBoxes again and unpacks the rule stored in the Tag of each checked box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Lists the ignore rules of the sandbox that apply to the selected files, each with a check
    /// box (checked at first); IgnoreRuleList holds the checked rules, the ones to remove.
    /// </summary>
    public class UnIgnoreListWindow : Window
    {
        /// <summary>
        /// Only the constructor adds to this list, in the same order as the panel's children, so
        /// IgnoreRuleList returns rules in display order.
        /// </summary>
        private readonly List<CheckBox> ruleBoxes = new List<CheckBox>();

        public UnIgnoreListWindow(String sandbox, String sharedir, String[] ignoredPaths)
        {
            Title = SCMUILibraryResources.IGNORE;
            Width = 450;
            Height = 300;

            StackPanel rules = new StackPanel();
            rules.Margin = new Thickness(10);
            // The client rewrites the paths it is given, so it gets a copy.
            IgnoreRuleDTO[] ruleDtos = FilesystemClient.DefaultInstance.GetIgnorePatterns(sandbox, (String[])ignoredPaths.Clone(), null);
            // A null result from the client is treated as no rules, giving an empty panel and an
            // empty IgnoreRuleList.
            foreach (IgnoreRuleDTO ruleDto in ruleDtos ?? new IgnoreRuleDTO[0])
            {
                // Entries of any other IgnoreRuleDTO type get no check box, so they cannot appear
                // in IgnoreRuleList.
                JazzIgnoreRuleDTO rule = ruleDto as JazzIgnoreRuleDTO;
                if (rule != null)
                {
                    CheckBox box = new CheckBox();
                    box.Content = rule.Pattern + " (" + PathUtil.GetResourcePath(rule.Path) + ")";
                    box.IsChecked = true;
                    // The Tag carries the rule object that IgnoreRuleList casts back; the label
                    // text is for display only.
                    box.Tag = rule;
                    ruleBoxes.Add(box);
                    rules.Children.Add(box);
                }
            }

            Button okButton = new Button();
            okButton.Content = "OK";
            okButton.MinWidth = 75;
            okButton.Margin = new Thickness(0, 0, 5, 0);
            okButton.IsDefault = true;
            // Setting DialogResult closes a window shown with ShowDialog; Cancel needs no handler
            // because IsCancel closes it with a false result.
            okButton.Click += (sender, e) => DialogResult = true;
            Button cancelButton = new Button();
            cancelButton.Content = "Cancel";
            cancelButton.MinWidth = 75;
            cancelButton.IsCancel = true;

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(10);
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            // Added last, so the DockPanel's last-child fill gives the scroll viewer all the space
            // above the bottom-docked buttons.
            root.Children.Add(new ScrollViewer { Content = rules });
            Content = root;
        }

        public IList<JazzIgnoreRuleDTO> IgnoreRuleList
        {
            get
            {
                List<JazzIgnoreRuleDTO> checkedRules = new List<JazzIgnoreRuleDTO>();
                foreach (CheckBox box in ruleBoxes)
                {
                    // IsChecked is a nullable bool, so comparing with true skips both unchecked
                    // and indeterminate boxes.
                    if (box.IsChecked == true)
                    {
                        checkedRules.Add((JazzIgnoreRuleDTO)box.Tag);
                    }
                }
                return checkedRules;
            }
        }
    }
}
