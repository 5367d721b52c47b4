namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.IO;
    using System.Text;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using System.Web;
    using System.Diagnostics;
    using System.Collections.Generic;

    using System.Windows.Markup;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using com.ibm.team.foundation.ui.util;
    using com.ibm.team.workitem.rest.dto;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.editors.utils;
    using com.ibm.team.workitem.ui.utils.flowdocumentutils;

    using com.ibm.team.process.ui.richhover;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Interaction logic for EditorSmallHTMLWidget.xaml
    /// </summary>
    public partial class EditorSmallHTMLWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="EditorSmallHTMLWidget"/> class.
        /// </summary>
        public EditorSmallHTMLWidget()
        {
            InitializeComponent();

            // The box starts with an empty document, so CheckIfValueIsFilled and the PageWidth
            // assignment always have a Document to work on.
            EditorSmallHTMLBox.Document = new FlowDocument();
        }

        #region Member variables (IWorkItemEditorWidget)

        /// <summary>
        /// Gets or sets a value indicating whether the editor has been modified by the user.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that the content has been set.
        /// </summary>
        public bool IsValueSet { get; set; }

        #endregion

        #region Interface implementation (IWorkItemEditorWidget)

        /// <summary>
        /// Subscribes to the events that this widget cares about.
        /// </summary>
        public void SubscribeToEvents()
        {
            // SetWidget* methods call UnSubscribeToEvents before this, so the handler stays
            // attached once instead of stacking on each call.
            this.EditorSmallHTMLBox.TextChanged += new TextChangedEventHandler(this.EditorRichTextBox_TextChanged);
            try
            {
                var selectedCulture = System.Globalization.CultureInfo.CurrentUICulture;
                // Spell checking is turned on only when the UI culture's language is English, and
                // off for every other culture.
                this.EditorSmallHTMLBox.SpellCheck.IsEnabled = (selectedCulture.TwoLetterISOLanguageName.Equals("en")) ? true : false;
            }
            catch (Exception e)
            {
                // A failure here is only traced; the TextChanged handler added above stays
                // attached.
                RTCTrace.Msg(TraceLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// UnSubscribes from the events that this widget cares about.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            this.EditorSmallHTMLBox.TextChanged -= new TextChangedEventHandler(this.EditorRichTextBox_TextChanged);
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Gets or sets the EditorTabControl handling this widget.
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Gets or sets the AttributeIdentifier of the represented attribute.
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the WidgetIdentifier of the represented widget.
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary> 
        /// Gets or sets the LabelContainer i.e UI element for attribute Name string.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the ControlAttribute where properties of attribute are saved for the widget under this container.
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// UI Element for messageBoard used for showing validation error.
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content of this Widget has a valid value.
        /// </summary>
        public bool HasValidValue { get; private set; }

        /// <summary>
        /// To Check if the widget has the icon and label in a horizontal position
        /// </summary>
        /// <returns>true if the icon only widgets are horizontally aligned else returns false</returns>
        public virtual bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        #endregion Attributes

        #region Data Handling      

        /// <summary>
        /// Checks whether the widget has icon control along with label or not
        /// For Rich text editor no icon control is appended with the editor
        /// </summary>
        /// <returns>true if widget has icon control</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Sets the widget's DataContext to the given object.
        /// </summary>
        /// <param name="context">The DataContext to be set.</param>
        public virtual void SetWidgetDataContext(object context)
        {
          
            // Removing before adding keeps one TextChanged handler attached however often the
            // context is set.
            this.UnSubscribeToEvents();
            this.SubscribeToEvents();
        }

        /// <summary>
        /// Sets the Widgets CurrentValue from the given context object.
        /// </summary>
        /// <param name="context">The ContentDTO</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            ContentDTO descriptionDto = context as ContentDTO;
            // Handlers are detached so that loading the document does not raise TextChanged and
            // mark the page dirty.
            this.UnSubscribeToEvents();           
            IsValueSet = true;
            try
            {
                if (descriptionDto == null)
                {
                    //if there is no description dto then show empty text box for description editor                   
                    EditorSmallHTMLBox.Document = new FlowDocument();
                }
                else
                {
                    // The Hyperlink click handler is added to the document, so links keep working
                    // whichever document is currently shown.
                    FlowDocument descriptionDocument = this.GetDescriptionDocument(descriptionDto);
                    descriptionDocument.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(DescriptionFlowDocumentClick));
                    EditorSmallHTMLBox.Document = descriptionDocument;

                    //Hiding the label if it is empty document set from Attribute Property
                    if (string.IsNullOrEmpty(descriptionDto.Content))
                    {
                        // Empty content leaves IsValueSet false, which hides the label even though
                        // a document is still shown.
                        IsValueSet = false;
                    }
                }
            } 
            
            catch (Exception e)
            {
                // On failure the previous document stays in place; the width, flags and
                // resubscription below still run.
                RTCTrace.Msg(TraceLevel.Error, "Error in EditorSmallHTMLWidget:SetWidgetCurrentValue" + e.Message);
            }
            // For setting the custom Page width for word wrap           
            EditorSmallHTMLBox.Document.PageWidth = 2000;
            // Loading a stored value is not a user edit, so the modified flag is cleared after the
            // document changes.
            this.IsModified = false;
            this.CheckIfValueIsFilled();
            this.SubscribeToEvents();          
        }

        /// <summary>
        /// Sets the widget's ModifiedValue from the given context object.
        /// </summary>
        /// <param name="context">The ContentDTO</param>
        public void SetWidgetModifiedValue(object context)
        {
            // A null or non-ContentDTO context leaves the current document unchanged and the page
            // not dirty.
            ContentDTO descriptionDto = context as ContentDTO;
            this.UnSubscribeToEvents();
           
            IsValueSet = true;

            try
            {
                if (descriptionDto != null)
                {
                    FlowDocument descriptionDocument = this.GetDescriptionDocument(descriptionDto);
                    descriptionDocument.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(DescriptionFlowDocumentClick));
                    EditorSmallHTMLBox.Document = descriptionDocument;

                    //Hiding the label if it is empty document set from Attribute Property
                    if (string.IsNullOrEmpty(descriptionDto.Content))
                    {
                        IsValueSet = false;
                    }

                    // Unlike SetWidgetCurrentValue, this is an external change, so it is marked
                    // modified and the tab is made dirty.
                    this.IsModified = true;
                    this.EditorTab.SetPageDirty(new EventArgs());
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in EditorSmallHTMLWidget:SetWidgetCurrentValue" + e.Message);
            }

            // For setting the custom Page width for word wrap           
            EditorSmallHTMLBox.Document.PageWidth = 2000;
            CheckIfValueIsFilled();
            SubscribeToEvents();
        }

        /// <summary>
        /// Updates the modified Widget content(value - xml) in the corresponding AttributeData
        /// in EditorTab xml properties after very few characters modification.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // Nothing is written back unless the user or SetWidgetModifiedValue changed the
            // content.
            if (this.IsModified)
            {
                try
                {
                    // The document is serialized to XAML and reparsed as XML so the HTML converter
                    // receives normalized markup.
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(XamlWriter.Save(EditorSmallHTMLBox.Document));
                    string savedString = xmlDocument.OuterXml;
                    string htmlString =
                        HtmlFromXamlConverter.ConvertXamlToHtml(savedString);
                    this.EditorTab.UpdateSaveAttributeData(AttributeIdentifier, htmlString);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, e.Message);
                }

                // The flag is cleared even when conversion fails, so a failed save is not retried
                // until the next edit.
                this.IsModified = false;
            }
        }

        #endregion Data Handling

        #region Clean-up
        /// <summary>
        /// Called from TextEditorTab after every save operation to release all resources.
        /// </summary>
        public void CleanUp()
        {
            this.UnSubscribeToEvents();           
        }

        #endregion Clean-up

        

        /// <summary>
        /// EditorRichTextBox TextChanged event handler
        /// </summary>
        /// <param name="sender"> Event sender </param>
        /// <param name="e"> Event arguments </param>
        private void EditorRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged events that arrive before the widget is attached to a tab are ignored,
            // so nothing is marked modified.
            if (EditorTab == null)
            {
                return;
            }

            this.CheckIfValueIsFilled();
            this.EditorTab.SetPageDirty(e);
            this.IsModified = true;
        }

        /// <summary>
        /// Builds a FlowDocument from HTML content, wrapping each inline link range in an anchor
        /// first. Returns an empty document for null content and never returns null.
        /// </summary>
        private FlowDocument GetDescriptionDocument(ContentDTO descriptionDto)
        {
            // Links are keyed by offset, so two links with the same offset make Add throw; the
            // caller catches the exception.
            var linkList = new Dictionary<int, ActionLinkClass>();

            /*
            // If the data is available in ContentDTO, the rawString is filled with the content
            // Iterating through the links and creating the ActionLinkClass objects
            // ActionLinkClass contains the 
            //  offset - the location where the link starts in the Content(in the original string)
            //  length - the length of the string within the link
            //  LinkUri - the href string to be put in the anchor in the earlier parsed xamlString
            //  WebUri - the webUri hosted on the WebServer
            // a map is populated with the offset as key and actionLink object as values
            */
            string rawString = null;
            if (descriptionDto != null)
            {
                rawString = descriptionDto.Content;
            }

            if (rawString != null)
            {
                // Only the first Uri and Weburi of each link are used; the anchor gets LinkUri.
                var links = descriptionDto.Links;

                // Fill values in the Link map
                if (links != null)
                {
                    foreach (InlineLinkDTO link in links)
                    {
                        var actionLink = new ActionLinkClass
                        {
                            Offset = link.Offset,
                            Length = link.Length,
                            LinkUri = link.Uri[0],
                            WebUri = link.Weburi[0]
                        };

                        linkList[actionLink.Offset] = actionLink;
                    }

                    // Sorting the map based on there offset in reverse.
                    // This is done so that while anchor values are replaced the offset are in the increasing order
                    // so the increment of length does not affect the offset of the anchors
                    var sortedKeys = linkList.Keys;
                    // Links are replaced from the highest offset down, so inserted markup never
                    // shifts the offsets of links not yet processed, e.g. links at 5 and 20 are
                    // done as 20 then 5.
                    var tempList = sortedKeys.ToList();
                    tempList.Sort();
                    tempList.Reverse();

                    var contentList = new StringBuilder(rawString);
                    int originalLength = rawString.Length;

                    // The map contains all the information required to add the anchor tags
                    // iterate through the offsets and replace the 
                    foreach (var key in tempList)
                    {
                        // Substring reads the unmodified rawString, so offsets always refer to the
                        // original content, not the growing builder.
                        ActionLinkClass link = linkList[key];

                        // subsString stores the string within the pointed offset i.e the part of the content which would be colored as link.
                        string subsString = rawString.Substring(link.Offset, link.Length);

                        // linkString creates the string to replace the subs String in the xamlTree.
                        string linkString = GetLinkString(subsString, link.LinkUri);

                        // nextOffset - the location where the the link ends
                        int nextOffset = link.Offset + link.Length;

                        // lastIndex - index >= Length
                        int lastIndex = nextOffset + 4;

                        /*
                        * This Check was done as WPF Parser append a keyword i.e "</a>" at the end of the anchor tag
                        * in some cases.
                        * This check confirms that the replacement happens always at the right location
                        */
                        if ((nextOffset < originalLength) && (lastIndex <= originalLength))
                        {
                            // Get the Sub String from the ElementEnd to originalLength - not very inefficient call
                            string tagCheckStr = rawString.Substring(nextOffset, 4);

                            // A range already followed by a closing anchor is left alone, so the
                            // link is not wrapped twice.
                            if (!tagCheckStr.Contains(@"</a>"))
                            {
                                // Offset 0 has no preceding character, so the replacement window
                                // starts at the link itself rather than one character before.
                                if (link.Offset == 0)
                                {
                                    /*
                                    * From this offset, Length + addedLength - where addedLength = no. of chars added in start and end of 
                                    * the anchor tag, gets replaced with linkString - in this case offset 0, original length
                                    */
                                    contentList.Replace(subsString, linkString, link.Offset, link.Length + 1);
                                }
                                else
                                {
                                    /*
                                    * From this offset, Length + addedLength - where addedLength = no. of chars added in start and end of 
                                    * the anchor tag, gets replaced with linkString
                                    */
                                    contentList.Replace(subsString, linkString, link.Offset - 1, link.Length + 1);
                                }
                            }
                        }
                        else if (nextOffset <= originalLength)
                        {
                            // A link that ends within the last four characters is replaced in its
                            // exact range; a link past the end is skipped.
                            contentList.Replace(subsString, linkString, link.Offset, link.Length);
                        }
                    }

                    //The values are updated in the original content to be passed to xaml converter
                    rawString = contentList.ToString();
                }

                // Using HTML to XAML Converter
                string flowDocumentString =
                    HtmlToFlowDocumentConverter.ConvertHtmlToFlowDocumentString(rawString);

                // Load FlowDocumentString to the richtextbox
                FlowDocument descriptiondoc = null;
                // DTD processing is prohibited so the converter output cannot pull in external
                // entities while it is parsed.
                try
                {
                    descriptiondoc =
                       XamlReader.Load(new XmlTextReader(new StringReader(flowDocumentString)) { DtdProcessing = DtdProcessing.Prohibit }) as FlowDocument;
                }
                catch (Exception)
                {
                    // If parsing fails, the HTML is reduced to plain decoded text, so the user
                    // still sees the content without formatting.
                    descriptiondoc = new FlowDocument();
                    /*
                     * It is possible that the content set in HTML - may contain invalid tags in-spite of all the sanitization
                     * done on the client and server end
                     * This flows into the Exception Case and try show the html content as is within the Richtext
                     */
                    if (!String.IsNullOrEmpty(descriptionDto.Content))
                    {
                        rawString =
                            HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(descriptionDto.Content));
                        descriptiondoc.Blocks.Add(new Paragraph(new Run(rawString)));
                    }
                }

                // XamlReader can return a non-FlowDocument root; as-cast null then becomes an
                // empty document.
                if (descriptiondoc == null)
                {
                    descriptiondoc = new FlowDocument();
                }

                return descriptiondoc;
            }

            // Return empty document when there is no content
            return new FlowDocument();
        }

        /// <summary>
        /// Returns the anchor tag for the passing subString and the uri to be associated with the
        /// anchor tag
        /// </summary>
        /// <param name="subs"> String to be wrapped inside anchor tag </param>
        /// <param name="uri"> Uri for the associated Link - currently value from hyperlink - WebUri - could be LinkUri also </param>
        /// <returns> </returns>
        private static string GetLinkString(string subs, string uri)
        {
            // Produces " <a href=\"URI\">subs</a>". The leading space and backslash come from the
            // verbatim literal and are part of the output.
            StringBuilder linkBuilder = new StringBuilder();

            // append the start of the anchor tag at the begining of the string
            linkBuilder.Insert(0, @" <a href=\");

            // Get the length after insert
            int curLength = linkBuilder.Length;

            // Insert first double codes at the length location - it will be append at the end
            linkBuilder.Insert(curLength, "\"");

            // Append the URI
            linkBuilder.Append(uri);

            // Append the End double Quote.
            curLength = linkBuilder.Length;
            // This closes the quote opened before the URI and ends the start tag.
            linkBuilder.Insert(curLength, "\">");

            // Append the actual Content
            linkBuilder.Append(subs);

            // Append the end for anchor element.
            linkBuilder.Append(@"</a>");

            return linkBuilder.ToString();
        }

        private static void DescriptionFlowDocumentClick(object sender, RoutedEventArgs e)
        {
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
        }

        /// <summary>
        /// EditorSmallHTMLBox SizeChanged event handler
        /// </summary>
        /// <param name="sender"> Event sender </param>
        /// <param name="e"> Event arguments </param>
        private void EditorSmallHTMLBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
         
        }

        /// <summary>
        /// Whitespace-only text counts as empty. A RichTextBox document always holds at least a
        /// newline, so the text is trimmed.
        /// </summary>
        private void CheckIfValueIsFilled()
        {
            TextRange tr = new TextRange(this.EditorSmallHTMLBox.Document.ContentStart, this.EditorSmallHTMLBox.Document.ContentEnd);
            string text = tr.Text;
            this.HasValidValue = !string.IsNullOrEmpty(text.Trim());
            
        }
    }
}
