namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Shapes;
    using System.Xml;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.repository.common;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.dialogs;
    using com.ibm.team.vs.@internal.service.dto;
    using com.ibm.team.workitem.common.web;
    using com.ibm.team.workitem.common.web.location;
    using com.ibm.team.workitem.common.rest;
    using com.ibm.team.workitem.common.rest.internalrest;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.ui.dialogs.workitemselection;
    using com.ibm.team.workitem.ui.dialogs;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.editors.utils;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.workitem.ui.resources;
    using com.ibm.team.workitem.ui.usercontrols;
    using com.ibm.team.workitem.ui.utils;
    using com.ibm.team.workitem.ui.utils.flowdocumentutils;

    using com.ibm.team.RTC.NET.diagnostic;

    using Microsoft.Win32;

    using Color = System.Drawing.Color;
    using ColorDialog = System.Windows.Forms.ColorDialog;
    using DialogResult = System.Windows.Forms.DialogResult;

    using Brushes = System.Windows.Media.Brushes;
    using Button = System.Windows.Controls.Button;
    using MessageBox = System.Windows.MessageBox;
    using MouseEventArgs = System.Windows.Input.MouseEventArgs;
    using SolidColorBrush = System.Windows.Media.SolidColorBrush;
    using System.Web;

    /// <summary>
    /// The Editor Rich Text Widget
    /// </summary>
    public partial class EditorRichTextWidget : UserControl, IWorkItemEditorWidget, INotifyPropertyChanged
    {
        #region private variables
        /// <summary>
        /// Uri that opens the user editor
        /// </summary>        
        private static readonly string USER_EDITOR_OPEN_URI = "{0}web#action=com.ibm.team.repository.editUser&itemId={1}?layout=contentOnly";
        /// <summary>
        /// Attachment rest service uri attribute
        /// </summary>
        private static readonly string ATTACHMENT_SERVICE_URI = "{0}service/com.ibm.team.workitem.service.internal.rest.IAttachmentRestService/repo/csid/Attachment?itemId={1}";
        /// <summary>
        /// variable to hold html content
        /// </summary>
        private string htmlContent;
        /// <summary>
        /// Boolean variable to check for the updating state.
        /// </summary>
        private bool updating = false;
        /// <summary>
        /// Variable to hold event.
        /// </summary> 
        private PropertyChangedEventHandler propertyChangedHandler;
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets HtmlContent
        /// </summary>
        public string HtmlContent
        {
            get
            {
                return this.htmlContent ?? string.Empty;
            }

            set
            {
                this.htmlContent = value;
                this.OnPropertyChanged("HtmlContent");
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the EditorRichTextWidget class.
        /// </summary>
        public EditorRichTextWidget()
        {
            this.InitializeComponent();
            this.EditorRichTextBox.Document = new FlowDocument();
            this.WidgetBrowserControl.DataContext = this;

            this.EditorRichTextBox.KeyUp += new KeyEventHandler(this.EditorRichTextBox_KeyUp);

            //Disable IME
            InputMethod.SetIsInputMethodEnabled(this.EditorRichTextBox, false);
        }

        /// <summary>
        /// Subscribes to the events
        /// </summary>
        public void SubscribeToEvents()
        {
            this.EditorRichTextBox.TextChanged += new TextChangedEventHandler(this.EditorRichTextBox_TextChanged);
            this.EditorRichTextBox.SelectionChanged += new RoutedEventHandler(this.EditorRichTextBox_SelectionChanged);
            
            try
            {
                CultureInfo ci = CultureInfo.CurrentUICulture;
                // Spell checking is turned on only for English UI cultures. Any failure is logged
                // and leaves spell checking as it was.
                this.EditorRichTextBox.SpellCheck.IsEnabled = ci.TwoLetterISOLanguageName.Equals("en");                             
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex.Message);
            }
        }

        /// <summary>
        ///  Event for OnTextChanged
        /// </summary>
        /// <param name="sender">The snder of the event</param>
        /// <param name="e">The text changed event arguments</param>
        private void EditorRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Before an editor tab is set there is nothing to mark dirty, so edits are ignored.
            if (this.EditorTab == null)
            {
                return;
            }

            this.CheckIfValueIsFilled();
            this.EditorTab.SetPageDirty(e);
            this.IsModified = true;

            this.UpdateToolbar();
        }

        /// <summary>
        /// Unsubscribes from the events
        /// </summary>
        public void UnSubscribeToEvents()
        {
            this.EditorRichTextBox.TextChanged -= new TextChangedEventHandler(this.EditorRichTextBox_TextChanged);
            this.EditorRichTextBox.SelectionChanged -= new RoutedEventHandler(this.EditorRichTextBox_SelectionChanged);            
        }

        /// <summary>
        /// Checks if the widget displays an icon
        /// </summary>
        /// <returns>Always false</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Sets the data context of the widget
        /// </summary>
        /// <param name="context">The data context</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Unsubscribing before subscribing keeps each handler attached exactly once, however
            // often the context is set.
            this.UnSubscribeToEvents();
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Sets the current value of the widget
        /// </summary>
        /// <param name="context">The content to show</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            ContentDTO contentDto = context as ContentDTO;
            // Handlers are detached while the document is replaced. Otherwise TextChanged would
            // mark the page dirty just for loading a stored value.
            this.UnSubscribeToEvents();
            this.IsValueSet = true;
            try
            {
                if (contentDto == null)
                {
                    this.EditorRichTextBox.Document = new FlowDocument();
                    // The page width is kept 30 units narrower than the box, which leaves room for
                    // the scroll bar and padding. Widths of 30 or less leave the document's
                    // default width unchanged.
                    if (this.EditorRichTextBox.ActualWidth > 30)
                    {
                        this.EditorRichTextBox.Document.PageWidth = this.EditorRichTextBox.ActualWidth - 30;
                    }
                }
                else
                {
                    FlowDocument document = this.GetDescriptionDocument(contentDto);
                    if (this.EditorRichTextBox.ActualWidth > 30)
                    {
                        document.PageWidth = this.EditorRichTextBox.ActualWidth - 30;
                    }

                    document.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(DescriptionFlowDocumentClick));
                    document.SetValue(FrameworkContentElement.ToolTipProperty, WorkItemUILibraryResources.Editor_Hyperlink_ToolTip);
                    this.EditorRichTextBox.Document = document;
                }

                this.EditorRichTextBox.Visibility = Visibility.Visible;
                // The extended tool visibility is set through a callback, so the tools may appear
                // after this method returns. EditorTab must be set before this call, or it throws
                // and the error is only logged.
                WorkItemEditorPresentation.DefaultInstance.GetIsExtendedRichTextEnabled(this.EditorTab.GetEditorData().Repository, new AbstractWorkItemEditorPresentation.ExtendedRichTextEnabler(this.EnableExtendedRichText));
                this.WidgetBrowserControl.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:SetWidgetCurrentValue" + ex.Message);
            }

            // A freshly loaded value counts as unmodified. This is reset after the try block, so a
            // load failure also leaves the widget clean.
            this.IsModified = false;
            this.CheckIfValueIsFilled();
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Shows or hides the extended rich text tools
        /// </summary>
        /// <param name="extend">True to show the extended tools</param>
        private void EnableExtendedRichText(bool extend)
        {
            Visibility visibility = extend ? Visibility.Visible : Visibility.Collapsed;
            this.StrikeButton.Visibility = visibility;
            this.UnderlineButton.Visibility = visibility;
            this.Extended_Separator_1.Visibility = visibility;
            this.NumberingButton.Visibility = visibility;
            this.BulletsButton.Visibility = visibility;
            this.Extended_Separator_2.Visibility = visibility;
            this.LineButton.Visibility = visibility;
            this.Extended_Separator_3.Visibility = visibility;
            this.FontFamilyComboBox.Visibility = visibility;
            this.FontSizeComboBox.Visibility = visibility;
            this.Extended_Separator_4.Visibility = visibility;
            this.ForegroundButton.Visibility = visibility;
            this.BackgroundButton.Visibility = visibility;
            this.Extended_Separator_5.Visibility = visibility;
            this.DecreaseButton.Visibility = visibility;
            this.IncreaseButton.Visibility = visibility;
        }

        /// <summary>
        /// Sets a modified value into the widget
        /// </summary>
        /// <param name="context">The content to show</param>
        public void SetWidgetModifiedValue(object context)
        {
            ContentDTO contentDto = context as ContentDTO;
            this.UnSubscribeToEvents();
            this.IsValueSet = true;
            try
            {
                if (contentDto != null)
                {
                    FlowDocument document = this.GetDescriptionDocument(contentDto);
                    if (this.EditorRichTextBox.ActualWidth > 30)
                    {
                        document.PageWidth = this.EditorRichTextBox.ActualWidth - 30;
                    }

                    document.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(DescriptionFlowDocumentClick));
                    document.SetValue(FrameworkContentElement.ToolTipProperty, WorkItemUILibraryResources.Editor_Hyperlink_ToolTip);
                    this.EditorRichTextBox.Document = document;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:SetWidgetModifiedValue" + ex.Message);
            }

            // A modified value is pushed from outside, so the page is marked dirty explicitly.
            // TextChanged is detached at this point and would not do it.
            this.IsModified = true;
            this.CheckIfValueIsFilled();
            this.EditorTab.SetPageDirty(new EventArgs());
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Stores the edited content as HTML in the editor tab
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // Conversion runs only when the user changed something. An unmodified field never
            // rewrites the stored HTML.
            if (this.IsModified)
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    // The document is saved as XAML and reloaded as XML, so the converter receives
                    // normalized XML text.
                    document.LoadXml(System.Windows.Markup.XamlWriter.Save(this.EditorRichTextBox.Document));
                    string txt = document.OuterXml;
                    string html = HtmlFromXamlConverter.ConvertXamlToHtml(txt);
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, html);
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }

                // The flag is cleared even when conversion fails. A later save will not retry
                // unless the text changes again.
                this.IsModified = false;
            }
        }

        #region IWorkItemEditorWidget Interface members

        /// <summary>
        /// Gets or sets the Editor Tab that this contols belongs to
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Gets or sets the attribute identifier handled by this widget
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the widget identifier of this control
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the the value in the control has changed.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the the control has a value set.
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary>
        /// Gets or sets the label container.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the details attribute associated with this widget
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Gets or sets the message board that shows the validations
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Gets a value indicating whether the field has a valid value entered
        /// </summary>
        public bool HasValidValue { get; private set; } 

        
        #endregion

        #region Implementation of IWorkItemEditorWidget

        /// <summary>
        /// Checks if the widget is vertical or horizontal
        /// </summary>
        /// <returns>True if Horizontal.</returns>
        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        /// <summary>
        /// CleanUp WorkItemEditor resources
        /// </summary>
        public void CleanUp()
        {
            this.UnSubscribeToEvents();

            // Clean up the web browser part
            this.WidgetBrowserControl.Cleanup();
        }

        
        /// <summary>
        /// Renders given HTML content
        /// </summary>
        /// <param name="descriptionDto">DTO of the description</param>
        /// <returns>Description as flow document.</returns>
        private FlowDocument GetDescriptionDocument(ContentDTO descriptionDto)
        {
            Dictionary<int, ActionLinkClass> allLinks = new Dictionary<int, ActionLinkClass>();
            string content = null;
            if (descriptionDto != null)
            {
                content = descriptionDto.Content;
            }

            if (content != null)
            {
                InlineLinkDTO[] inlinelinks = descriptionDto.Links;
                if (inlinelinks != null)
                {
                    foreach (InlineLinkDTO inlinelink in inlinelinks)
                    {
                        ActionLinkClass alc = new ActionLinkClass()
                        {
                            Offset = inlinelink.Offset, Length = inlinelink.Length, LinkUri = inlinelink.Uri[0], WebUri = inlinelink.Weburi[0]
                        };
                        // Link offsets are dictionary keys, so of two inline links with the same offset
                        // only the last one is kept.
                        allLinks[alc.Offset] = alc;
                    }

                    /*
                     * High to low order of offsets would help to keep the offsets in the original document.
                     * If we edit the document from low to high, the documents grows and new offsets for link would create problems.
                     */
                    Dictionary<int, ActionLinkClass>.KeyCollection coll = allLinks.Keys;
                    
                    // ReSharper disable once BuiltInTypeReferenceStyle
                    List<Int32> reverseOrder = coll.ToList();
                    // Keys are link offsets, so sorting and then reversing processes the links
                    // from the highest offset to the lowest. A replacement then only lengthens
                    // text after the offsets still to be handled, and those offsets keep pointing
                    // at the right characters.
                    reverseOrder.Sort(); 

                    // ReSharper disable once BuiltInTypeReferenceStyle
                    reverseOrder.Reverse();
                    StringBuilder description = new StringBuilder(content);

                    // ReSharper disable once BuiltInTypeReferenceStyle
                    Int32 documentLength = content.Length;
                    foreach (int key in reverseOrder)
                    {
                        ActionLinkClass ac = allLinks[key];
                        // The offset and length are read from the unchanged content, not from the
                        // builder. That is only valid because the loop runs in descending offset
                        // order.
                        string substringToConvert = content.Substring(ac.Offset, ac.Length);
                        string toreplace = GetLinkString(substringToConvert, ac.LinkUri);
                        int lengthDocument = ac.Offset + ac.Length;
                        // The span is a link only if the four characters after it can be read. For
                        // example, with offset 10 and length 5 the span ends at 15, and characters
                        // 15 to 18 are checked for a closing anchor tag.
                        int startToEndDocument = lengthDocument + 4;
                        if ((lengthDocument < documentLength) && (startToEndDocument <= documentLength))
                        {
                            string t = content.Substring(lengthDocument, 4);
                            // If the text is already followed by a closing anchor tag, it is left
                            // as it is and no second anchor is wrapped around it.
                            if (!t.Contains("</a>"))
                            {
                                if (ac.Offset == 0)
                                {
                                    // At offset 0 there is no preceding character to include, so
                                    // the replaced window starts at the link itself. The window is
                                    // one character longer than the link text.
                                    description.Replace(substringToConvert, toreplace, ac.Offset, ac.Length + 1);
                                }
                                else
                                {
                                    // For later offsets, the replaced window starts one character
                                    // before the link text. A match of the text inside that window
                                    // is replaced; StringBuilder.Replace changes nothing if the
                                    // text is not found there.
                                    description.Replace(substringToConvert, toreplace, ac.Offset - 1, ac.Length + 1);
                                }
                            }
                        }
                        else if (lengthDocument <= documentLength)
                        {
                            description.Replace(substringToConvert, toreplace, ac.Offset, ac.Length);
                        }
                    }

                    content = description.ToString();
                }

                // The string holding the inserted anchors is converted once, so the inline links
                // become Hyperlink elements in the FlowDocument.
                string flowDocumentString = HtmlToFlowDocumentConverter.ConvertHtmlToFlowDocumentString(content);

                FlowDocument descriptionFlowDocument;
                try
                {
                    descriptionFlowDocument =
                        XamlReader.Load(new XmlTextReader(new StringReader(flowDocumentString)) { XmlResolver = null }) as FlowDocument;
                }
                catch (Exception)
                {
                    descriptionFlowDocument = new FlowDocument();
                    if (!string.IsNullOrEmpty(descriptionDto.Content))
                    {
                        string descriptionText = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(descriptionDto.Content));
                        descriptionFlowDocument.Blocks.Add(new Paragraph(new Run(descriptionText)));
                    }
                }

                // XamlReader can return a non-FlowDocument root, and `as` would then yield null.
                // An empty document is used in that case, so callers never get null.
                return descriptionFlowDocument ?? new FlowDocument();
            }

            return new FlowDocument();
        }

        /// <summary>
        /// Gets the link string
        /// </summary>
        /// <param name="subs">String to be substituted in tags</param>
        /// <param name="uri">Uri string to be suvstituted in tags</param>
        /// <returns>String for anchor structure</returns>
        private static string GetLinkString(string subs, string uri)
        {
            StringBuilder toreplace = new StringBuilder();
            // This builds a string of the form ` <a href=\"uri">text</a>`. The leading space and
            // the backslash before the first quote are part of the output that is passed to the
            // HTML converter.
            toreplace.Insert(0, " <a href=\\");

            // ReSharper disable once BuiltInTypeReferenceStyle
            Int32 l = toreplace.Length;
            toreplace.Insert(l, "\"");
            toreplace.Append(uri);

            // ReSharper disable once BuiltInTypeReferenceStyle
            l = toreplace.Length;
            toreplace.Insert(l, "\">");
            toreplace.Append(subs);
            toreplace.Append("</a>");

            return toreplace.ToString();
        }

        /// <summary>
        ///  Event that is called when there is a click in the flow document
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event Arguments</param>
        private static void DescriptionFlowDocumentClick(object sender, RoutedEventArgs e)
        {
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
        }
        #endregion
        
        /// <summary>
        /// This event handler is got invoked when the size of the rich text box is changed.
        /// The event handler will update the page width and height
        /// </summary>
        /// <param name="sender">Sender of event</param>
        /// <param name="e">Event Arguments</param>
        private void EditorRichTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           if (this.EditorRichTextBox.ActualWidth > 30)
           {
              this.EditorRichTextBox.Document.PageWidth = this.EditorRichTextBox.ActualWidth - 30;
           }

           if (this.EditorRichTextBox.ActualHeight > 10)
           {
              this.EditorRichTextBox.Document.PageHeight = this.EditorRichTextBox.ActualHeight - 10;
           }
        }

        /// <summary>
        /// Event is called when the Create Work Item Hyperlink button is pressed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void HyperlinkCreationButton_Click(object sender, RoutedEventArgs e)
        {
            this.GetWorkItemForHyperlink();
        }

        /// <summary>
        /// This will get the WorkItem For creating a hyperlink in the RichText Box
        /// </summary>
        private void GetWorkItemForHyperlink()
        {
            ProjectAreaWorkingCopy pac = this.EditorTab.GetEditorData().ProjectArea;
           
            WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(this, pac, true);
            WorkItemSummary newWorkItemDTO = dialog.GetSingleWorkItem();

            // check against null, ok was pressed at least
            if (newWorkItemDTO != null)
            {
                try
                {
                    ResourceLocation toConnect = WorkItemWebUrl.GetViewWorkItemWebUrl(newWorkItemDTO.Id.ToString(), pac.Parent);

                    // Get the text
                    string toAdd = string.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, newWorkItemDTO.Summary, newWorkItemDTO.Id);

                    // Start and end are the same position, so the hyperlink is inserted empty at
                    // the caret and its text is added afterwards.
                    Hyperlink h = new Hyperlink(this.EditorRichTextBox.CaretPosition.GetInsertionPosition(LogicalDirection.Forward), this.EditorRichTextBox.CaretPosition.GetInsertionPosition(LogicalDirection.Forward));
                    
                    // Open in the new tab
                    h.NavigateUri = toConnect.WebURL;

                    // Opens the Urf in a Blank window
                    h.TargetName = "_blank";
                    h.Inlines.Add(toAdd);

                    // move the caret
                    this.EditorRichTextBox.CaretPosition = this.EditorRichTextBox.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) ?? this.EditorRichTextBox.CaretPosition;
                    
                    //  position the cursor
                    if (this.EditorRichTextBox.CaretPosition != null)
                    {
                        this.EditorRichTextBox.CaretPosition = this.EditorRichTextBox.CaretPosition.GetPositionAtOffset(toAdd.Length) ?? this.EditorRichTextBox.CaretPosition;
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:GetWorkItemForHyperlink" + ex.Message);
                }
            }
        }

        /// <summary>
        /// This will get the User For creating a hyperlink in the RichText Box
        /// </summary>
        /// <param name="isInsertAttn">true if need to insert @ character, false otherwise</param>
        /// <returns>ContributorWorkingCopy</returns>
        private ContributorWorkingCopy GetUserForHyperlink(bool isInsertAttn)
        {
            ITeamRepository repo = this.EditorTab.GetEditorData().Repository;
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repo, false, WorkItemUILibraryResources.ContributorSelectionDialog_TITLE, WorkItemUILibraryResources.Editor_Subscribers_AddSubscriberComment, string.Empty);
            WPFUtil.ShowModalDialog(dialog);
            // GetValueOrDefault is already false for null, so HasValue adds nothing. Only OK
            // proceeds.
            if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
            {
                ContributorWorkingCopy toReturn = dialog.GetSingleSelectedContributor();
                if (toReturn != null)
                {
                    try
                    {
                        string useratr;
                        if (isInsertAttn)
                        {
                            useratr = "@" + toReturn.UserId;
                        }
                        else
                        {
                            useratr = toReturn.UserId;
                        }                                             

                        // Only the user id text is inserted, with no hyperlink element. The method
                        // always returns null, even when a contributor was chosen.
                        this.EditorRichTextBox.CaretPosition.InsertTextInRun(useratr);
                        this.EditorRichTextBox.CaretPosition = this.EditorRichTextBox.CaretPosition.GetNextContextPosition(LogicalDirection.Forward);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:GetUserForHyperlink" + ex.Message);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Event is called when the Create User Hyperlink button is pressed
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void HyperlinkUserCreationButton_Click(object sender, RoutedEventArgs e)
        {
            this.GetUserForHyperlink(true);
        }
        #region KeyPress Events on RichTextControl
        /// <summary>
        /// This event handler is invoked when a key is pressed in the description.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The event arguments</param>
        /// <remarks>This event handler intercepts the Ctrl + Space key combination to start auto-completion.</remarks>
        private void EditorRichTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ModifierKeys.Control == Keyboard.Modifiers && e.Key == Key.Space)
            {
                // ReSharper disable once BuiltInTypeReferenceStyle
                Char[] chr = new Char[8];
                // Only one character before the caret is read into an eight-character buffer. The
                // remaining null characters are appended too, but Contains("@") still tests just
                // that one character.
                this.EditorRichTextBox.CaretPosition.GetTextInRun(LogicalDirection.Backward, chr, 0, 1);

                StringBuilder z = new StringBuilder();
                z.Append(chr);

                string texttocheck = z.ToString();
                if (!string.IsNullOrEmpty(texttocheck) &&
                    texttocheck.Contains(@"@"))
                {
                    // When an "@" precedes the caret, the user id is inserted without another "@",
                    // because one is already typed.
                    this.GetUserForHyperlink(false);
                }
                else
                {
                    this.GetWorkItemForHyperlink();
                }
            }
        }
        #endregion KeyPress Events on RichTextControl

        /// <summary>
        ///  SelectionChanged event for the Rch Text Box
        /// </summary>
        /// <param name="sender">Sender of the evwents</param>
        /// <param name="e">Event args for the event</param>
        private void EditorRichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            this.UpdateToolbar();
        }

        /// <summary>
        /// External link hyperlink event
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Routed EventArgs</param>
        private void ExternalHyperLinkCreationButton_Click(object sender, RoutedEventArgs e)
        {
            this.CreateExternalHyperlink();
        }

        /// <summary>
        /// This will create the External link Hyperlink
        /// </summary>
        private void CreateExternalHyperlink()
        {
            AddLinkDialog dialog = new AddLinkDialog(WorkItemUILibraryResources.EditorLinksTab_calm_InitialWindow_Title);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
            {
                try
                {
                    Hyperlink h = new Hyperlink(this.EditorRichTextBox.Selection.Start, this.EditorRichTextBox.Selection.Start);
                    h.NavigateUri = new Uri(dialog.ResultURL);
                    h.TargetName = "_blank";
                    h.Inlines.Add(dialog.ResultComment);

                    this.EditorRichTextBox.CaretPosition = this.EditorRichTextBox.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward) ?? this.EditorRichTextBox.CaretPosition;
                    if (this.EditorRichTextBox.CaretPosition != null && !string.IsNullOrEmpty(dialog.ResultComment))
                    {
                        this.EditorRichTextBox.CaretPosition = this.EditorRichTextBox.CaretPosition.GetPositionAtOffset(dialog.ResultComment.Length) ?? this.EditorRichTextBox.CaretPosition;
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error in EditorRichTextWidget:CreateExternalHyperlink" + ex.Message);
                }
            }
        }

        /// <summary>
        /// This will upload the attachment
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event Arguments</param>
        private void AttachmentHyperLinkCreationButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            try
            {
                bool? dr = dlg.ShowDialog();
                if (dr.GetValueOrDefault() && dr.HasValue)
                {
                    string filename = dlg.FileName;
                    if (string.IsNullOrEmpty(filename))
                    {
                        return;
                    }

                    FileInfo fileInfo = new FileInfo(filename);
                    long fileSize = fileInfo.Length;
                    // The limit is 52428800 bytes, which is 50 × 1024 × 1024, or 50 MiB. Larger
                    // files are rejected before any upload request is sent.
                    if (fileSize > 52428800)
                    {
                        MessageDetails messages = new MessageDetails(WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_MessageId, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_UserAction, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_UserExplanation);
                        MessageDialog.Error(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, messages);
                        return;
                    }

                    IAttachmentRestService attachmentRestService = FileDownloadUtil.GetContentService(this.EditorTab.GetEditorData().Repository);
                    AttachmentUriParams attachmentUriParams = new AttachmentUriParams();
                    attachmentUriParams.projectId = ((RepoItemDTO)this.EditorTab.GetEditorData().ProjectArea.DTO).ItemId;
                    CategoryDTO category = this.EditorTab.GetEditorData().GetworkItemAttributeValue("category") as CategoryDTO;
                    if (category != null)
                    {
                        attachmentUriParams.category = category.Id;
                    }

                    attachmentRestService.postFile(attachmentUriParams, null, new AttachmentFileParams() { filename = filename });
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Uploading file " + ex.Message);
                ExceptionHandler.Handle(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, WorkItemUILibraryResources.Editor_Attachment_Upload_ErrorMessage, ex);
            }
        }

        /// <summary>
        /// This event is fired when the Strikethrough button is clicked
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event arguments</param>
        private void StrikeButton_Click(object sender, RoutedEventArgs e)
        {
            TextDecorationCollection strikethrough = TextDecorations.Strikethrough;
            TextDecorationCollection tdc = this.EditorRichTextBox.Selection.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection ?? new TextDecorationCollection();

            // Strikethrough is toggled while any other decorations, such as underline, are kept.
            tdc = tdc.ContainsTextDecoration(strikethrough) ? new TextDecorationCollection(tdc.Except(strikethrough)) : new TextDecorationCollection(tdc.Union(strikethrough));

            this.EditorRichTextBox.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, tdc);
        }

        /// <summary>
        /// Event Handler to clear all Formatting
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event Arguments</param>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            this.EditorRichTextBox.Selection.ClearAllProperties();
        }

        /// <summary>
        /// Handler for clicking of the LineButton
        /// </summary>
        /// <param name="sender">Button which was clicked</param>
        /// <param name="e">Routed Event Arguments</param>
        private void LineButton_Click(object sender, RoutedEventArgs e)
        {
            if (!this.EditorRichTextBox.Selection.IsEmpty)
            {
                // A selected range is deleted first, so the line replaces the selection instead of
                // being inserted inside it.
                EditingCommands.Delete.Execute(null, this.EditorRichTextBox);
            }

            Line line = new Line();
            line.Stretch = System.Windows.Media.Stretch.Fill;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;

            /* We want the line to stretch horizontally, no matter how much text we may have typed. 
               Since we want to set the end of the line to 100% in the X direction, the End point can have any value in X direction. 
               So we put it to 1. */
            line.X2 = 1;
            line.Margin = new Thickness(0, 5, 0, 5);
            InlineUIContainer container = new InlineUIContainer(line, this.EditorRichTextBox.CaretPosition);
            this.EditorRichTextBox.CaretPosition = container.ElementEnd;
        }

        /// <summary>
        ///  Event catching the SelectionChanged of the FontNameChangedEvent
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">SelectionchangedEventArgs</param>
        private void FontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the ComboBox value Programmatically, Ignore this event
            if (this.updating)
            {
                return;
            }

            ComboBox comboBox = sender as ComboBox;

            // If not "(None)"
            if (comboBox.SelectedIndex != 0)
            {
                // Get selected FontFamily
                ComboBoxItem typefaceItem = comboBox.SelectedItem as ComboBoxItem;

                // Apply to Selection
                this.EditorRichTextBox.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, typefaceItem.FontFamily);
            }
        }

        /// <summary>
        ///  Event catching the SelectionChanged of the FontSizeChangedEvent
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">SelectionchangedEventArgs</param>
        private void FontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the ComboBox value Programmaticall, Ignore this event
            if (this.updating)
            {
               return;
            }

            ComboBox comboBox = sender as ComboBox;

            // If not "(None)"
            if (comboBox.SelectedIndex != 0)
            {
               // Get selected FontSize
               ComboBoxItem fontSizeItem = comboBox.SelectedItem as ComboBoxItem;

               // Apply to Selection
               this.EditorRichTextBox.Selection.ApplyPropertyValue(Inline.FontSizeProperty, fontSizeItem.FontSize);
            }
        }

        /// <summary>
        /// Event catching ForegroundButton Selection Changes
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">EventArguments</param>
        private void ForegroundButton_Click(object sender, RoutedEventArgs e)
        {
            Color? selectedColor = this.PickColor(Inline.ForegroundProperty, Color.Black);
            if (selectedColor != null)
            {
               // The selected color is already known to be non-null here, so the fallback to black
               // never applies. Alpha is dropped and the brush is fully opaque.
               this.EditorRichTextBox.Selection.ApplyPropertyValue(Inline.ForegroundProperty, new SolidColorBrush(System.Windows.Media.Color.FromRgb((selectedColor ?? Color.Black).R, (selectedColor ?? Color.Black).G, (selectedColor ?? Color.Black).B)));
            }
        }

        /// <summary>
        /// Event catching BackgroundButton Selection Change
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">EventArguments</param>
        private void BackgroundButton_Click(object sender, RoutedEventArgs e)
        {
            Color? selectedColor = this.PickColor(Inline.BackgroundProperty, Color.White);
            if (selectedColor != null)
            {
               this.EditorRichTextBox.Selection.ApplyPropertyValue(Inline.BackgroundProperty, new SolidColorBrush(System.Windows.Media.Color.FromRgb((selectedColor ?? Color.White).R, (selectedColor ?? Color.White).G, (selectedColor ?? Color.White).B)));
            }
        }

        /// <summary>
        /// Event Handler for Preview Hyperlink Selection
        /// </summary>
        /// <param name="sender">Eventword sender</param>
        /// <param name="e">EventArgs</param>
        private void EditPreviewHyperlinkClick(object sender, RoutedEventArgs e)
        {
            if (this.WidgetBrowserControl.Visibility.Equals(Visibility.Visible))
            {
                this.EditorRichTextBox.Visibility = Visibility.Visible;
                this.WidgetBrowserControl.Visibility = Visibility.Collapsed;
                this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Preview;
                if (this.EditorRichTextBox.Focusable)
                {
                    this.EditorRichTextBox.Focus();
                }
            }
            else
            {
                this.EditorRichTextBox.Visibility = Visibility.Collapsed;
                this.WidgetBrowserControl.Visibility = Visibility.Visible;
                this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Edit;
                // The HTML is regenerated each time the preview is shown, so the browser view
                // reflects the current edits.
                this.UpdateHtmlContentFromRichText();
            }
        }

        /// <summary>
        /// Updates the HTML representation from the rich text
        /// </summary>
        private void UpdateHtmlContentFromRichText()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(System.Windows.Markup.XamlWriter.Save(this.EditorRichTextBox.Document));
                string txt = document.OuterXml;
                string element = HtmlFromXamlConverter.ConvertXamlToHtml(txt);
                this.HtmlContent = element;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex);
            }
        }

        /// <summary>
        /// This checks if the Value entered is valid
        /// </summary>
        private void CheckIfValueIsFilled()
        {
            TextRange trnew = new TextRange(this.EditorRichTextBox.Document.ContentStart, this.EditorRichTextBox.Document.ContentEnd);
            string txt = trnew.Text;
            // Text made only of whitespace, including an empty document, counts as not filled.
            this.HasValidValue = !string.IsNullOrEmpty(txt.Trim());
        }

        /// <summary>
        /// Updates the toolbar
        /// </summary>
        private void UpdateToolbar()
        {
            // The flag stays set while the combo boxes are synchronized, so their SelectionChanged
            // handlers do not write formatting back.
            this.updating = true;
            this.BoldButton.IsChecked = (this.EditorRichTextBox.Selection.GetPropertyValue(Control.FontWeightProperty).ToString() == "Bold");
            this.ItalicButton.IsChecked = (this.EditorRichTextBox.Selection.GetPropertyValue(Control.FontStyleProperty).ToString() == "Italic");
            // Extended state is read only while the extended tools are visible. The first
            // separator's visibility is used as the indicator.
            if (this.Extended_Separator_1.Visibility == Visibility.Visible)
            {
                TextDecorationCollection tdc = TextDecorationExtensions.CollectPropertyValue(this.EditorRichTextBox.Selection, Inline.TextDecorationsProperty);
               this.StrikeButton.IsChecked = (tdc.ContainsTextDecoration(TextDecorations.Strikethrough));
               this.UnderlineButton.IsChecked = (tdc.ContainsTextDecoration(TextDecorations.Underline));

                this.UpdateComboBox(Inline.FontFamilyProperty, this.FontFamilyComboBox);
                this.UpdateComboBox(Inline.FontSizeProperty, this.FontSizeComboBox);

               this.BulletsButton.IsChecked = false;
               this.NumberingButton.IsChecked = false;
               // List state is taken from the ancestor of the selection start. A selection
               // spanning several lists reflects only the first one.
               List rangecheck = this.FindListAncestor(this.EditorRichTextBox.Selection.Start.Parent);
               if (rangecheck != null)
               {
                  this.BulletsButton.IsChecked = rangecheck.MarkerStyle == TextMarkerStyle.Disc;
                  this.NumberingButton.IsChecked = rangecheck.MarkerStyle == TextMarkerStyle.Decimal;
               }
            }

            this.updating = false;
        }

        /// <summary>
        /// Update the combobox based on the selection
        /// </summary>
        /// <param name="formattingProperty">DependencyProperty to set</param>
        /// <param name="comboBox">Combobox to update</param>
        private void UpdateComboBox(DependencyProperty formattingProperty, ComboBox comboBox)
        {
            bool wasSelected = false;

            // Check current Selection for FontFamily value
            object selectionValue = this.EditorRichTextBox.Selection.GetPropertyValue(formattingProperty);
            // Mixed formatting across the selection yields UnsetValue, and "(None)" is then shown.
            if (selectionValue != DependencyProperty.UnsetValue)
            {
               foreach (ComboBoxItem item in comboBox.Items)
               {
                  if (item.GetValue(formattingProperty).Equals(selectionValue))
                  {
                     wasSelected = true;
                     if (item == comboBox.SelectedItem)
                     {
                        break;
                     }

                     comboBox.SelectedItem = item;
                     break;
                  }
               }
            }

            // Select "(None)" No match found
            if (!wasSelected)
            {
               comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Find Parent List Tree on the RichTextBox
        /// </summary>
        /// <param name="element">Sender element</param>
        /// <returns>A list which is created</returns>
        private List FindListAncestor(DependencyObject element)
        {
            while (element != null)
            {
                List list = element as List;
                if (list != null)
                {
                    return list;
                }

                element = LogicalTreeHelper.GetParent(element);
            }

            return null;
        }

        /// <summary>
        /// Pick Color On the RichTextbox
        /// </summary>
        /// <param name="formattingProperty">DependencyProperty Object</param>
        /// <param name="defaultColor">Default Color</param>
        /// <returns>Nullable Color</returns>
        private Color? PickColor(DependencyProperty formattingProperty, Color defaultColor)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.AllowFullOpen = false;
            dlg.SolidColorOnly = true;
            dlg.Color = defaultColor;

            // If Selection has a solid color brush, update dialog to that color
            SolidColorBrush scb = this.EditorRichTextBox.Selection.GetPropertyValue(formattingProperty) as SolidColorBrush;
            if (scb != null)
            {
                // FromArgb with three arguments sets alpha to 255. Any transparency of the current
                // brush is not shown in the dialog.
                dlg.Color = Color.FromArgb(scb.Color.R, scb.Color.G, scb.Color.B);
            }

            // Any result other than Cancel is treated as a pick.
            if (dlg.ShowDialog() != DialogResult.Cancel)
            {
                return dlg.Color;
            }

            return null;
        }

        /// <summary>
        ///  Event that is fired when a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler originalHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler changedEventHandler;
                // Lock-free add: the delegate is combined and published with CompareExchange, and
                // the loop retries if another thread changed the handler in between.
                do
                {
                    changedEventHandler = originalHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Combine(changedEventHandler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, value2, changedEventHandler);
                }
                while (originalHandler != changedEventHandler);
            }

            remove
            {
                PropertyChangedEventHandler originalHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler changedEventHandler;
                do
                {
                    changedEventHandler = originalHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)System.Delegate.Remove(changedEventHandler, value);
                    originalHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, value2, changedEventHandler);
                }
                while (originalHandler != changedEventHandler);
            }
        }

        /// <summary>
        /// Property Changed callback
        /// </summary>
        /// <param name="propertyName">Name of the Property which has been changed</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The field is read twice. A concurrent removal between the check and the call could
            // leave it null.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
