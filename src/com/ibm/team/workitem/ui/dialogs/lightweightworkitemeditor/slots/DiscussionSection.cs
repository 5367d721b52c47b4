/*
 * Shows a work item's existing comments as a tree and offers a toggled text box for writing a new
 * one. The constructor builds the text box with a fresh ContentDTO bound to its Text, then shows
 * the add link. Clicking the link alternates between adding the box in a third grid row and
 * removing it. SetContext must run before SubscribeToUIEvents lets typing through, because each
 * text change copies the bound ContentDTO into the shared context's Comments. SetCurrentValues
 * rebuilds the tree from a comment list, and IsRequiredPropertiesSet checks the new comment only
 * when it was marked required.
 */
using System.Text;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.rest.dto;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.ui.util;
using System.Collections.ObjectModel;
using System.Web;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots
{
    public partial class DiscussionSection : UserControl
    {
        /// <summary>
        /// Shared editor state, assigned by SetContext and written by the text-changed handler; if
        /// events are subscribed and text changes before SetContext, that handler dereferences
        /// null.
        /// </summary>
        LightweightWorkItemEditorContext context;

        /// <summary>
        /// Built in code and placed in discussionGrid only while the hide link is shown; removing
        /// it from the grid keeps its text and its bound ContentDTO.
        /// </summary>
        public TextBox commentsTextBox;

        /// <summary>
        /// Attribute names registered as required; duplicates are kept, and only "internalComments"
        /// is acted on.
        /// </summary>
        private readonly List<string> requiredProperties = new List<string>();

        public DiscussionSection()
        {
            InitializeComponent();
            CreateCommentsTextBox();
            ShowAddCommentsLink();
        }

        public void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            context = editorContext;
        }

        /// <summary>
        /// Handlers are added once per call, so calling twice without UnSubscribeToUIEvents makes
        /// each text change update the context twice.
        /// </summary>
        public void SubscribeToUIEvents()
        {
            commentsTextBox.TextChanged += commentsTextBox_TextChanged;
        }

        public void UnSubscribeToUIEvents()
        {
            commentsTextBox.TextChanged -= commentsTextBox_TextChanged;
        }

        /// <summary>
        /// attributeName is ignored; the value must be a ListDTO whose items are CommentDTOs, or
        /// the casts throw. Null or empty Items yields an empty list, which still clears the tree.
        /// </summary>
        public void SetCurrentValues(string attributeName, Value attributeValue)
        {
            ObservableCollection<CommentDTO> comments = new ObservableCollection<CommentDTO>();
            ListDTO listDTO = (ListDTO)attributeValue;
            if (listDTO.Items != null && listDTO.Items.Length > 0)
            {
                for (int i = 0; i < listDTO.Items.Length; i++)
                {
                    comments.Add((CommentDTO)listDTO.Items[i]);
                }
            }
            CreateTreeItems(comments);
        }

        public void AddToRequiredPropertiesMap(string attributeName)
        {
            requiredProperties.Add(attributeName);
        }

        /// <summary>
        /// Returns false as soon as a registered "internalComments" meets a null or empty text box;
        /// any other name is ignored, and an empty list returns true. Whitespace-only text counts
        /// as set.
        /// </summary>
        public bool IsRequiredPropertiesSet()
        {
            foreach (string property in requiredProperties)
            {
                switch (property)
                {
                    case "internalComments":
                        if (string.IsNullOrEmpty(commentsTextBox.Text))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        private void CreateCommentsTextBox()
        {
            commentsTextBox = new TextBox()
            {
                Margin = new Thickness(5.0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                DataContext = new ContentDTO()
            };            
            // A binding with no Source reads from the DataContext set above; the PropertyChanged
            // trigger writes Content on every keystroke rather than when focus leaves.
            System.Windows.Data.Binding b = new System.Windows.Data.Binding();
            b.Path = new PropertyPath("Content");
            b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            commentsTextBox.SetBinding(TextBox.TextProperty, b);
        }

        private void CreateTreeItems(ObservableCollection<CommentDTO> comments)
        {
            // Earlier comments are removed first, so repeated calls replace the tree instead of
            // appending to it.
            if (discussionTree.HasItems)
            {
                discussionTree.Items.Clear();
            }
            if (comments != null && comments.Count > 0)
            {
                for (int i = 0; i < comments.Count; i++)
                {
                    CommentDTO commentDTO = comments[i];
                    TreeViewItem commentItem = new TreeViewItem();
                    // Comments are numbered from 1 in list order, so the third comment gets "3",
                    // followed by the creator's name and the formatted creation date.
                    commentItem.Header = string.Format(
                        WorkItemUILibraryResources.DiscussionSection_CommentHeader,
                        (i + 1).ToString(),
                        commentDTO.Creator.Name,
                        DateLabelProvider.GetDateLabel(commentDTO.CreationDate));

                    TreeViewItem commentContentItem = new TreeViewItem();
                    // Content is stripped of markup first and then entity-decoded, so "&amp;"
                    // shows as "&".
                    commentContentItem.Header = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(commentDTO.Content));
                    commentItem.Items.Add(commentContentItem);
                    // Each comment node starts expanded so its content line is visible without a
                    // click.
                    commentItem.IsExpanded = true;

                    discussionTree.Items.Add(commentItem);
                }
            }
        }

        private void addCommentLink_Click(object sender, RoutedEventArgs e)
        {
            // The link's current text decides the direction: while it reads the add label the box
            // is shown, otherwise it is hidden.
            if (addCommentTextBlock.Text == WorkItemUILibraryResources.LightweightWorkItemEditor_ADD_COMMENT)
            {
                ShowHideCommentsLink();
            }
            else
            {
                ShowAddCommentsLink();
            }
        }

        private void commentsTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            context.Comments = (ContentDTO)commentsTextBox.DataContext;
        }

        private void ShowHideCommentsLink()
        {
            // Clearing the inlines drops the old hyperlink, with its click handler, before a new
            // one is wired.
            addCommentTextBlock.Inlines.Clear();
            Run run = new Run(WorkItemUILibraryResources.LightweightWorkItemEditor_HIDE_COMMENT);
            Hyperlink hideCommentsLink = new Hyperlink(run);
            hideCommentsLink.Click += new RoutedEventHandler(addCommentLink_Click);
            addCommentTextBlock.Inlines.Add(hideCommentsLink);

            // The new row copies row 1's height. The grid is expected to define two rows, so this
            // one lands at index 2, matching SetRow below and RemoveAt(2) in ShowAddCommentsLink.
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = discussionGrid.RowDefinitions[1].Height;
            discussionGrid.RowDefinitions.Add(rowDefinition);

            discussionGrid.Children.Add(commentsTextBox);
            Grid.SetRow(commentsTextBox, 2);
            commentsTextBox.Focus();
        }

        private void ShowAddCommentsLink()
        {
            addCommentTextBlock.Inlines.Clear();

            Run run = new Run(WorkItemUILibraryResources.LightweightWorkItemEditor_ADD_COMMENT);
            Hyperlink addCommentsLink = new Hyperlink(run);
            addCommentsLink.Click += new RoutedEventHandler(addCommentLink_Click);
            addCommentTextBlock.Inlines.Add(addCommentsLink);

            // This guard matters on the constructor's call, when the box was never added, so no
            // row it did not create is removed. Hiding keeps the typed text.
            if (discussionGrid.Children.Contains(commentsTextBox))
            {
                discussionGrid.Children.Remove(commentsTextBox);
                discussionGrid.RowDefinitions.RemoveAt(2);
            }
        }
    }
}
