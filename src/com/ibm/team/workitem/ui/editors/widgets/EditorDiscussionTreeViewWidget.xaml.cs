/*
 * Shows a work item's discussion as a FlowDocument of collapsible sections, one per comment, with
 * a RichTextBox below it for writing a new comment. SetWidgetCurrentValue takes a ListDTO of
 * CommentDTOs and builds each section through GetCommentParagraph. That method wraps each
 * comment's link ranges in anchor tags, converts the HTML to FlowDocument XAML and loads it. The
 * TextChanged handler is attached only by SubscribeToEvents, so typing marks the widget modified
 * only after a value has been loaded. UpdateSaveDataInEditorTab then serializes the new comment
 * from XAML to HTML and stores it as "internalComments". Ctrl+Space in the box inserts a user id
 * or a work item link at the caret.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml;

using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.utils.flowdocumentutils;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorDiscussionTreeViewWidget.xaml
    /// </summary>
    public partial class EditorDiscussionTreeViewWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Format arguments are the repository URI and the creator's item id; the result is the
        /// NavigateUri of each comment header's creator link.
        /// </summary>
        private const string UserEditorOpenUri = "{0}web#action=com.ibm.team.repository.editUser&itemId={1}?layout=contentOnly";

        public EditorDiscussionTreeViewWidget()
        {
            this.InitializeComponent();
            
            AddCommentButtonText.Text = WorkItemUILibraryResources.LightweightWorkItemEditor_ADD_COMMENT;
            //to avoid invalid pagewidth on adding new comment
            commentsTextBox.Document = new FlowDocument();
            // Ctrl+Space handling for user and work item insertion; see OnCommentsTextBoxKeyUp.
            commentsTextBox.KeyUp += OnCommentsTextBoxKeyUp;
        }

        private void DescriptionFlowDocumentClick(object sender, RoutedEventArgs e)
        {
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
        }

        /// <summary>
        /// Toggles the new-comment area and swaps the button caption. Focus moves to the input box
        /// when showing and back to the comment viewer when hiding.
        /// </summary>
        private void AddCommentButtonClick(object sender, RoutedEventArgs e)
        {
            if (!CommentTextBoxGrid.Visibility.Equals(Visibility.Visible))
            {
                commentsTextBox.Visibility = Visibility.Visible;
                CommentTextBoxGrid.Visibility = Visibility.Visible;
                AddCommentButtonText.Text = WorkItemUILibraryResources.Editor_Overview_Hide_Comment;
                if (commentsTextBox.Focusable)
                {
                    commentsTextBox.Focus();
                }
            }
            else
            { 
                CommentTextBoxGrid.Visibility = Visibility.Collapsed;
                AddCommentButtonText.Text = WorkItemUILibraryResources.LightweightWorkItemEditor_ADD_COMMENT;
                if (WidgetCommentViewer.Focusable)
                {
                    WidgetCommentViewer.Focus();
                }
            }
        }

        /// <summary>
        /// Attached to TextChanged, not SelectionChanged. Without an EditorTab it returns early and
        /// IsModified stays false.
        /// </summary>
        private void CommentsTextBoxSelectionChangedChanged(object sender, RoutedEventArgs e)
        {
            if (EditorTab == null)
            {
                return;
            }
            IsModified = true; 
            // Set page dirty.
            EditorTab.SetPageDirty(e);
            // Raise event to check if widget is in visible area.
            EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent (AttributeIdentifier, "true", EditorTab.GetEditorData ().ItemId);
        }
        
        /// <summary>
        /// Requires EditorTab to be set, since the repository URI is needed for creator links. Each
        /// header reads " n. Creator date" with 1-based numbering; the third comment shows " 3. ".
        /// Every section starts expanded.
        /// </summary>
        private void CreateDiscussionTreeDocument(IList<CommentDTO> comments)
        {
            FlowDocument document = new FlowDocument();
            ITeamRepository repository = EditorTab.GetEditorData().Repository;
            if (comments != null && comments.Count > 0)
            {
                for (int i = 0; i < comments.Count; i++)
                {
                    CommentDTO comment = comments[i];
                
                    CustomTreeSection treeSection = new CustomTreeSection();
                    Hyperlink commentHyperlink = new Hyperlink(new Run(comment.Creator.Name))
                    {
                        NavigateUri = new Uri(string.Format(UserEditorOpenUri, repository.ConnectionInfo.RepositoryURI, comment.Creator.ItemId))
                    };
                    commentHyperlink.Click += CommentHeaderLink_Click;
                    commentHyperlink.ToolTip = string.Format(WorkItemUILibraryResources.WI_HISTORY_DAY_DISPLAY_FORMAT, comment.Creator.Name, "@" + comment.Creator.UserId);
                
                    treeSection.TreeHeader.FontSize = 11;
                    treeSection.TreeHeader.FontWeight = FontWeights.Bold;
                    treeSection.TreeHeader.FontFamily = new FontFamily("Verdana");
                    treeSection.TreeHeader.Background = Brushes.WhiteSmoke;
                    treeSection.TreeHeader.PreviewMouseLeftButtonDown += TreeHeader_PreviewMouseLeftButtonDown;
                    treeSection.TreeHeader.Cursor = Cursors.Hand;
                    treeSection.IsCollapsed = false;
                    treeSection.TreeHeader.Inlines.Add(new Run(" "));
                    treeSection.TreeHeader.Inlines.Add(new Run((i + 1).ToString()));
                    treeSection.TreeHeader.Inlines.Add(new Run(". "));
                    treeSection.TreeHeader.Inlines.Add(commentHyperlink);
                    treeSection.TreeHeader.Inlines.Add(new Run(" "));
                    treeSection.TreeHeader.Inlines.Add(new Run(DateLabelProvider.GetDateLabel(comment.CreationDate)));
                
                    FlowDocument paragraph = GetCommentParagraph(comment);
                    // Comment body blocks get a smaller font and a 30-unit left indent, so they
                    // sit under their header inside the section.
                    foreach (Block block in paragraph.Blocks)
                    {
                        block.FontSize = 11;
                        block.FontFamily = new FontFamily("Verdana");
                        block.Margin = new Thickness(30, 0, 0, 0);
                        block.BorderBrush = Brushes.SteelBlue;
                        treeSection.TreeBlocks.Add(block);
                    }
                    treeSection.InitializeTreeView();
                    document.Blocks.Add(treeSection);
                }
            }
            
            // add the function of document click showing details inside rich text
            document.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(DescriptionFlowDocumentClick));
            document.Background = Brushes.Transparent;
            this.WidgetCommentViewer.Document = document;
            // set the size of the document to take the full widget width
            if (this.WidgetCommentViewer.Document != null && CommentViewerGrid.ActualWidth > 30)
            {
                this.WidgetCommentViewer.Document.PageWidth = CommentViewerGrid.ActualWidth - 20;
            }
            if (commentsTextBox.Document != null && CommentViewerGrid.ActualWidth > 30)
            {
                this.commentsTextBox.Document.PageWidth = CommentViewerGrid.ActualWidth - 20;
            }
        }

        /// <summary>
        /// Clicking anywhere on a header flips the section's toggle button and re-runs
        /// InitializeTreeView to apply the new state. Senders that are not headers inside a
        /// CustomTreeSection are ignored.
        /// </summary>
        private void TreeHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Paragraph paragraph = sender as Paragraph;
            if (paragraph == null)
                return;

            CustomTreeSection treeSection = paragraph.Parent as CustomTreeSection;
            if (treeSection == null)
                return;           
                        
            treeSection.toggleButton.IsChecked = !(treeSection.toggleButton.IsChecked);
            treeSection.InitializeTreeView();            
        }
                
        
        /// <summary>
        /// On Ctrl+Space inserts the id of a selected user if the character before the caret
        /// is '@', otherwise inserts a hyperlink to a selected work item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCommentsTextBoxKeyUp(object sender, KeyEventArgs e)
        {                        
            // Only one character before the caret is read into an 8-char buffer. The remaining
            // zero chars are appended too, so the choice rests only on whether the buffer contains
            // '@'. When '@' is already typed, the user id is inserted without another '@'.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Space)                
            {
                char[] testTextPre = new char[8];
                commentsTextBox.CaretPosition.GetTextInRun(LogicalDirection.Backward, testTextPre, 0, 1);
                StringBuilder sb = new StringBuilder();
                sb.Append(testTextPre);
                string pre = sb.ToString();

                if (!string.IsNullOrEmpty (pre) && pre.Contains ("@"))
                {
                    GetUserForHyperlink(false);
                }
                else
                {
                    GetWorkItemForHyperlink();
                }
            }
        }

        /// <summary>
        /// Returns without change when the dialog yields no work item.
        /// </summary>
        private void GetWorkItemForHyperlink()
        {
            ProjectAreaWorkingCopy pa = EditorTab.GetEditorData().ProjectArea;
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(this, pa, true);
            WorkItemSummary selectedWorkItem = dialog.GetSingleWorkItem();
           
            if (selectedWorkItem != null)
            {
                try
                {
                    // The web URL is built from the work item id and the project area's parent.
                    ResourceLocation location = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrl(selectedWorkItem.Id.ToString(), pa.Parent);
                    string linkText = string.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, selectedWorkItem.Summary, selectedWorkItem.Id);

                    // Giving the same start and end inserts an empty hyperlink at the selection
                    // start; the link text is added into it afterwards.
                    Hyperlink hyperlink = new Hyperlink(commentsTextBox.Selection.Start, commentsTextBox.Selection.Start);
                    hyperlink.NavigateUri = location.WebURL;
                    hyperlink.TargetName = "_blank";
                    hyperlink.Inlines.Add(linkText);

                    // The caret is stepped one insertion position forward, then by the link text
                    // length, so it ends after the link. Each step keeps the current position when
                    // the next one is null. Failures are only traced.
                    commentsTextBox.CaretPosition = commentsTextBox.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) ?? commentsTextBox.CaretPosition;
                    if (commentsTextBox.CaretPosition != null)
                    {
                        commentsTextBox.CaretPosition = commentsTextBox.CaretPosition.GetPositionAtOffset(linkText.Length) ?? commentsTextBox.CaretPosition;
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:GetWorkItemForHyperlink" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Inserts only when the dialog returns true and a contributor is selected. isInsertAttn
        /// adds a leading '@'; the Ctrl+Space path passes false because '@' is already before the
        /// caret.
        /// </summary>
        private void GetUserForHyperlink(bool isInsertAttn)
        {
            var repo = EditorTab.GetEditorData().Repository;
            var dialog = new com.ibm.team.process.ui.dialogs.ContributorSelectionDialog(this, repo, false, 
                WorkItemUILibraryResources.ContributorSelectionDialog_TITLE,
                WorkItemUILibraryResources.Editor_Subscribers_AddSubscriberComment, "");
            WPFUtil.ShowModalDialog(dialog);
            ContributorWorkingCopy contributor;
            if (dialog.DialogResult == true)
            {
                contributor = dialog.GetSingleSelectedContributor();
                
                if (contributor != null)
                {
                    try
                    {
                        string linkText;
                        if (isInsertAttn)
                        {
                            linkText = "@" + contributor.UserId;
                        }
                        else {
                            linkText = contributor.UserId;
                        }
                        commentsTextBox.CaretPosition.InsertTextInRun (linkText); 

                        // Moves the caret past the inserted run so typing continues after the id.
                        commentsTextBox.CaretPosition = commentsTextBox.CaretPosition.GetNextContextPosition(LogicalDirection.Forward);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:GetUserForHyperlink" + ex.Message);
                    }

                }
            }
        }

        private void CommentHeaderLink_Click(object sender, RoutedEventArgs e)
        {
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
            // Marking the event handled stops it from bubbling to the document-level
            // Hyperlink.ClickEvent handler, which would otherwise process the same click again.
            e.Handled = true;
        }

        #region Set page width for discussion widget on viewer resize.

        /// <summary>
        /// Same rule as in CreateDiscussionTreeDocument: page width is the grid width minus 20,
        /// applied only above 30.
        /// </summary>
        private void CommentViewerGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.commentsTextBox.Document != null && CommentViewerGrid.ActualWidth > 30)
            {
                this.commentsTextBox.Document.PageWidth = CommentViewerGrid.ActualWidth - 20;
            }
            if (this.WidgetCommentViewer.Document != null && CommentViewerGrid.ActualWidth > 30)
            {
                this.WidgetCommentViewer.Document.PageWidth = CommentViewerGrid.ActualWidth - 20;
            }
        }

        #endregion          

        #region Creating FlowDocument for each comment

        /// <summary>
        /// Returns an empty FlowDocument for a null comment or null content. Only the first Uri and
        /// Weburi of each link are used.
        /// </summary>
        private FlowDocument GetCommentParagraph(CommentDTO comment)
        {
            Dictionary<int, ActionLinkClass> links = new Dictionary<int, ActionLinkClass>();
            string content = null;
            CommentDTO commentDTO = comment;
            if (commentDTO != null)
            {
                content = commentDTO.Content;
            }
            if (content != null)
            {
                if (comment.Links != null)
                {
                    foreach (var link in comment.Links)
                    {
                        ActionLinkClass aLink = new ActionLinkClass
                        {
                            Offset = link.Offset,
                            Length = link.Length,
                            LinkUri = link.Uri[0],
                            WebUri = link.Weburi[0]
                        };
                        // Link offsets are used as dictionary keys, so of two links at the same
                        // offset only the last one is kept.
                        links[aLink.Offset] = aLink;
                    }

                    // Order the dictionary of links by their offset. Sort them backwards and search
                    // and replace in the content, so that the offsets don't get mesed up.
                    StringBuilder str = new StringBuilder(content);
                    int strLength = content.Length;
                    // Descending offsets mean each replacement only changes text after the ranges
                    // still waiting, so their offsets stay valid. Each substring is taken from the
                    // unmodified content.
                    foreach (int key in links.Keys.ToList().OrderBy(key => key).Reverse())
                    {
                        ActionLinkClass link = links[key];
                        string subs = content.Substring(link.Offset, link.Length);
                        string replacement = GetLinkString(subs, link.LinkUri);
                        // For offset 10 and length 5 in content of length 30, posL is 15 and
                        // posLRight is 19. Chars 15–18 are checked for "</a>", which marks an
                        // already wrapped link to be skipped. Otherwise occurrences of subs within
                        // chars 9–14 are replaced.
                        int posL = link.Offset + link.Length;
                        int posLRight = posL + 4;

                        if (posL < strLength && posLRight <= strLength)
                        {
                            string test = content.Substring(posL, 4);
                            if (!test.Contains("</a>"))
                            {
                                // At offset 0 there is no preceding char, so the search window
                                // starts at 0 and is one char longer than the link.
                                if (link.Offset == 0)
                                {
                                    str.Replace(subs, replacement, link.Offset, link.Length + 1);
                                }
                                else
                                {
                                    str.Replace(subs, replacement, link.Offset - 1, link.Length + 1);
                                }
                            }
                        }
                        else if (posL <= strLength)
                        {
                            str.Replace(subs, replacement, link.Offset, link.Length);
                        }
                    }
                    content = str.ToString();
                }

                // after the links are fixed, convert from Html to FlowDocoument and create the paragraph
                string flowDocComment = HtmlToFlowDocumentConverter.ConvertHtmlToFlowDocumentString(content);

                System.Windows.Documents.FlowDocument paragraph;
                try
                {
                    // XmlResolver is null, so the reader resolves no external resources. A result
                    // that is not a FlowDocument is null and is replaced below.
                    XmlTextReader reader = new XmlTextReader(new StringReader(flowDocComment)) { XmlResolver = null };
                    paragraph = XamlReader.Load(reader) as FlowDocument;
                }
                catch (Exception excpn)
                {
                    // If the XAML fails to load, the comment falls back to plain text: HTML is
                    // stripped, entities are decoded and the result is put in a single paragraph.
                    RTCTrace.Msg(TraceLevel.Error,
                        "Error while creating document for " + comment.Creator.Name + " " + comment.CreationDate);
                    paragraph = new FlowDocument();
                    if (!string.IsNullOrEmpty(comment.Content))
                    {
                        content = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(comment.Content));
                        paragraph.Blocks.Add(new Paragraph(new Run(content)));
                    }
                    RTCTrace.Msg(TraceLevel.Error, excpn.Message);
                }

                if (paragraph == null)
                {
                    paragraph = new FlowDocument();
                }

                paragraph.FontSize = 12;
                paragraph.PageHeight = 2;
                return paragraph;
            }

            return new FlowDocument();
        }

        /// <summary>
        /// For subs "task 5" and uri "x", builds ` &lt;a href=\"x"&gt;task 5&lt;/a&gt;`, including
        /// the leading space and backslash.
        /// </summary>
        private static string GetLinkString(string subs, string uri)
        {
            StringBuilder str = new StringBuilder();

            str.Insert(0, " <a href=\\");
            int position = str.Length;
            str.Insert(position, "\"");
            str.Append(uri);
            position = str.Length;
            str.Insert(position, "\">");
            str.Append(subs);
            str.Append("</a>");

            return str.ToString();
        }
        #endregion // Creating FlowDocument for each comment

        private void SubscribeToEvents()
        {
            this.commentsTextBox.TextChanged += CommentsTextBoxSelectionChangedChanged;
        }

        private void UnSubscribeToEvents()
        {
            this.commentsTextBox.TextChanged -= CommentsTextBoxSelectionChangedChanged;
        }

        #region IWorkItemEditorWidget
        // No icon inside the widget
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// This widget takes its data only through SetWidgetCurrentValue.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
        }

        /// <summary>
        /// The new-comment box is cleared with the handler detached, so clearing does not mark the
        /// widget modified. A context that is not a ListDTO leaves the viewer unchanged, but the
        /// box and flags are still reset. An empty list gives a document with no sections.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();            
            ObservableCollection<CommentDTO> comments = new ObservableCollection<CommentDTO>();
            ListDTO commentListDTO = context as ListDTO;
            try
            {
                if (commentListDTO != null)
                {
                    if (commentListDTO.Items != null && commentListDTO.Items.Length > 0)
                    {
                        for (int i = 0; i < commentListDTO.Items.Length; i++)
                        {
                            // An item that is not a CommentDTO throws here. The exception is
                            // traced, the flags are left as they were and events are resubscribed.
                            comments.Add((CommentDTO)commentListDTO.Items[i]);
                        }
                    }

                    CreateDiscussionTreeDocument(comments);
                }
                if (commentsTextBox.Document != null)
                {
                    commentsTextBox.Document.Blocks.Clear();
                }
                this.IsModified = false;
                this.IsValueSet = true;
            }
            catch(Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, e.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// A non-empty string is stored as "internalComments" exactly as given, without the
        /// XAML-to-HTML conversion done in UpdateSaveDataInEditorTab. Null, empty and non-string
        /// contexts are ignored.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            try
            {
                string xamlDoc = context as string;
                if (!string.IsNullOrEmpty (xamlDoc))
                {
                    IsModified = true;
                    EditorTab.SetPageDirty(new EventArgs());
                    EditorTab.UpdateSaveAttributeData("internalComments", xamlDoc);
                }

            }
            catch(Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, e.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Whitespace-only input is not saved, yet IsModified is still cleared, as it is after an
        /// exception. The box content is left in place.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                try
                {
                    TextRange txt = new TextRange(commentsTextBox.Document.ContentStart, commentsTextBox.Document.ContentEnd);
                    string plainComment = txt.Text;
                    if (!string.IsNullOrEmpty(plainComment))
                    {
                        plainComment = plainComment.Trim();
                    }
                    if (!string.IsNullOrEmpty(plainComment))
                    {
                        //Serialize comment to xaml format, convert to html Format, update work item
                        XmlDocument doc = new XmlDocument();
                        // The box's document goes through XamlWriter and an XmlDocument round
                        // trip, and the XML text is then converted to HTML.
                        doc.LoadXml(XamlWriter.Save(commentsTextBox.Document));
                        string xamlDoc = doc.OuterXml;

                        string commentText = HtmlFromXamlConverter.ConvertXamlToHtml(xamlDoc);

                        EditorTab.UpdateSaveAttributeData("internalComments", commentText);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, e.Message);
                }
                IsModified = false;
            }
        }

        #endregion

        #region IEditorTabWidget Members

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer { get; set; }

        public DetailsAttribute ControlAttribute { get; set; }

        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Reflects only the new-comment box, not the existing comments.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return CheckIfValueIsFilled();
            }
        }

        /// <summary>
        /// This widget needs to be vertically positioned.
        /// </summary>
        public virtual bool IsLabelOrientationHorizontal()
        {
            // False makes the label sit above the widget instead of beside it.
            return false;
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }
        #endregion
        #region Utilities

        /// <summary>
        /// Checks if the value is not an empty string or null.
        /// </summary>
        /// <returns>True if content is not null or empty.</returns>
        private bool CheckIfValueIsFilled()
        {
            // Whitespace-only text counts as empty.
            TextRange txt = new TextRange(commentsTextBox.Document.ContentStart, commentsTextBox.Document.ContentEnd);
            string val = txt.Text;
            return !string.IsNullOrEmpty(val.Trim());
        }
        #endregion // Utilites
    }
}
