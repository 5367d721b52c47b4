/*
 * A read-only summary panel in the work item editor that lists links, subscribers, attachments and
 * approvals. When the editor supplies a current value, it starts a non-blocking operation that
 * asks the server for the quick-information entries of the project area and stores them in a list
 * field. A completion callback then rebuilds one FlowDocument in QuickInfoViewer, appending one
 * section per entry to a single shared paragraph. Each section is built from the editor tab's
 * data: a title hyperlink with an icon and a count that focuses the matching tab, up to four
 * suffix hyperlinks followed by "...", and tooltips built as small FlowDocumentScrollViewers. Once
 * a fetch succeeds, a flag field makes later updates reuse the stored entries instead of calling
 * the server again.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorQuickInformationWidget.xaml
    /// (Filename: EditorQuickInformationWidget.xaml.cs)
    /// </summary>
    public partial class EditorQuickInformationWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Format for the user-editor link on each subscriber suffix: {0} takes the repository URI
        /// and {1} the subscriber's item id. The repository URI is inserted directly before "web#",
        /// with no separator added.
        /// </summary>
        private static readonly String USER_EDITOR_OPEN_URI = "{0}web#action=com.ibm.team.repository.editUser&itemId={1}?layout=contentOnly";

        /// <summary>
        /// Quick-information entries from the last server fetch, in server order.
        /// GetFetchQuickInfoPresentation writes them and SetFetchQuickInfoPresentation reads them,
        /// appending one section per entry in this order. The list is cleared before each refill,
        /// so it never mixes the results of two fetches.
        /// </summary>
        private List<QuickInformationDTO> quickInformationDTOs;

        /// <summary>
        /// Set to true right after the server call returns. Nothing in this class resets it, so
        /// later value updates skip the server and render the entries already in the list.
        /// </summary>
        private Boolean isPresentationfetched;

        /// <summary>
        /// Widget Constructor for startup processing
        /// </summary>
        public EditorQuickInformationWidget()
        {
            // Must run first because it creates the XAML elements, such as QuickInfoViewer, that
            // the fetch callback and the size handler use.
            InitializeComponent();

            // Starts empty so the callback can iterate it even before any fetch has filled it.
            quickInformationDTOs = new List<QuickInformationDTO>();
            Background = (Brush)WorkItemWidgetsWpfHelper.GetStandardBackground();
        }
        #region IWorkItemEditorWidget interface methods

        /// <see cref="IWorkItemEditorWidget.EditorTab"/>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <see cref="IWorkItemEditorWidget.AttributeIdentifier"/>
        public String AttributeIdentifier { get; set; }
        /// <see cref="IWorkItemEditorWidget.WidgetIdentifier"/>
        public String WidgetIdentifier { get; set; }

        /// <see cref="IWorkItemEditorWidget.IsModified"/>
        public Boolean IsModified { get; set; }

        /// <see cref="IWorkItemEditorWidget.IsValueSet"/>
        public Boolean IsValueSet { get; set; }

        /// <see cref="IWorkItemEditorWidget.LabelContainer"/>
        public TextBlock LabelContainer { get; set; }

        /// <see cref="IWorkItemEditorWidget.ControlAttribute"/>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <see cref="IWorkItemEditorWidget.MessageBoard"/>
        public TextBlock MessageBoard { get; set; }

        /// <see cref="IWorkItemEditorWidget.HasValidValue"/>
        public Boolean HasValidValue { get { return true; } }

        /// <see cref="IWorkItemEditorWidget.IsLabelOrientationHorizontal"/>
        public virtual Boolean IsLabelOrientationHorizontal()
        {
            // A fixed answer here; because the method is virtual, a subclass can report a
            // different orientation.
            return false;
        }

        /// <see cref="IWorkItemEditorWidget.HasIconDisplay"/>
        public Boolean HasIconDisplay()
        {
            // Always false. The icons this widget shows are Image elements placed inside its own
            // hyperlinks.
            return false;
        }

        /// <see cref="IWorkItemEditorWidget.SetWidgetDataContext(Object)"/>
        public virtual void SetWidgetDataContext(Object context)
        {
            // Only records that a context arrived. The context object itself is not used, and
            // loading is started separately by SetWidgetCurrentValue.
            this.IsValueSet = true;
        }

        /// <see cref="IWorkItemEditorWidget.SetWidgetCurrentValue(Object)"/>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            // Every current-value update starts a fetch. After the first successful one the server
            // is not called again, and the stored entries are simply rendered again.
            this.FetchQuickInfoPresentation();
        }

        /// <see cref="IWorkItemEditorWidget.SetWidgetModifiedValue(Object)"/>
        public void SetWidgetModifiedValue(Object context)
        {
        }

        /// <see cref="IWorkItemEditorWidget.UpdateSaveDataInEditorTab"/>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <see cref="IWorkItemEditorWidget.CleanUp"/>
        public void CleanUp()
        {
        }

        #endregion

        private void FetchQuickInfoPresentation()
        {

            // Builds a status viewer labelled with the generic fetch message for this attribute
            // and hands it to the runner.
            IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, String.Format(WorkItemUILibraryResources.Editor_GenericFetchMessage, ControlAttribute.Label));
            var operation = new OperationRunner<String, Boolean>(statusViewer);
            // Marked non-blocking. SetFetchQuickInfoPresentation is the completion callback that
            // builds the document.
            operation.IsBlocking = false;

            // ControlAttribute.WidgetType is the String input for the getter, which receives it as
            // changeId. The setter's signature takes a String, the getter's Boolean result, a
            // cancel flag and an exception.
            operation.Run(GetFetchQuickInfoPresentation, ControlAttribute.WidgetType, SetFetchQuickInfoPresentation);
        }

        private Boolean GetFetchQuickInfoPresentation(String changeId, IProgressMonitor monitor)
        {
            // Five work units are declared: two go to the server request's sub-monitor and two
            // more are reported after it. The finally block closes the monitor on every path,
            // including the early return.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(WorkItemUILibraryResources.Editor_GenericFetchMessage, ControlAttribute.Label), 5);
            try
            {
                OpenWorkItemEditorData openWorkItemEditorData = this.EditorTab.GetEditorData();
                WorkItemClient client = WorkItemClient.DefaultInstance;
                // When the editor data is flagged as new, false is returned without contacting the
                // server, and the callback then shows the no-information text.
                if (openWorkItemEditorData.IsNewFlagOn)
                {
                    return false;
                }
                if (!this.isPresentationfetched)
                {
                    // Requests the entries for the editor's project area, passing changeId (the
                    // widget type) and a sub-monitor worth two of the five units.
                    com.ibm.team.workitem.rest.dto.QuickInformationDTO[] quickInfoDTOs = WorkItemEditorPresentation.DefaultInstance.RetrieveQuickInfoPresentationDetailsFromServer(openWorkItemEditorData.ProjectArea, changeId, false, new SubProgressMonitor(monitor, 2));
                    this.isPresentationfetched = true;
                    monitor.Worked(2);
                    // Clear followed by AddRange replaces the previous contents. A null or empty
                    // server result leaves the list empty, so the callback renders an empty
                    // paragraph rather than the no-information text.
                    this.quickInformationDTOs.Clear();
                    if (quickInfoDTOs != null && quickInfoDTOs.Length > 0)
                    {
                        this.quickInformationDTOs.AddRange(quickInfoDTOs);
                    }
                    return true;
                }
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            // Reached only when the entries were already fetched earlier; true makes the callback
            // render the stored list again.
            return true;
        }

        private void SetFetchQuickInfoPresentation(String attrId, Boolean returnVal, Boolean isCanceled, Exception error)
        {
            // Cancellation and errors both end here with the disabled no-information paragraph.
            // Only an error is traced; a cancel leaves no log entry.
            if (isCanceled || error != null)
            {
                FlowDocument document = new FlowDocument();
                document.FontSize = 12;
                document.IsOptimalParagraphEnabled = true;

                // The page trails the viewer by 30 units in width and 10 in height, so a 330 by
                // 210 viewer gives a 300 by 200 page. The guards keep the values positive: before
                // layout, when ActualWidth and ActualHeight are 0, the document keeps its default
                // page size.
                if (QuickInfoViewer.ActualWidth > 30)
                {
                    document.PageWidth = QuickInfoViewer.ActualWidth - 30;
                }
                if (QuickInfoViewer.ActualHeight > 10)
                {
                    document.PageHeight = QuickInfoViewer.ActualHeight - 10;
                }

                Paragraph paraEmpty = new Paragraph();
                paraEmpty.Inlines.Add(new Run(WorkItemUILibraryResources.QuickInfo_NoInformation));
                // IsEnabled false marks the placeholder paragraph as non-interactive content.
                paraEmpty.IsEnabled = false;
                document.Blocks.Add(paraEmpty);
                QuickInfoViewer.Document = document;
                if (error != null)
                {
                    RTCTrace.Msg(TraceLevel.Error, error.Message);
                }
                return;
            }

            // Any exception thrown while building the sections ends up in the catch below. One
            // example is the Uri constructor rejecting a link's web address. In that case
            // QuickInfoViewer.Document is left as it was.
            try
            {
                QuickInfoViewer.Margin = new Thickness(1, 1, 1, 1);

                FlowDocument document = new FlowDocument();
                document.FontSize = 12;
                document.TextAlignment = TextAlignment.Left;
                document.PagePadding = new Thickness(1, 5, 1, 5);
                // MaxHeight stacking lets a line grow to fit the 16-pixel icons that are placed
                // inline with the text.
                document.LineStackingStrategy = LineStackingStrategy.MaxHeight;
                document.IsOptimalParagraphEnabled = true;

                if (QuickInfoViewer.ActualWidth > 30)
                {
                    document.PageWidth = QuickInfoViewer.ActualWidth - 30;
                }
                if (QuickInfoViewer.ActualHeight > 10)
                {
                    document.PageHeight = QuickInfoViewer.ActualHeight - 10;
                }
                Paragraph para = new Paragraph();
                para.TextIndent = 1;
                // The getter returns false only from its new-work-item check, so such items get
                // the disabled placeholder instead of sections.
                if (!returnVal)
                {
                    para.Inlines.Add(new Run(WorkItemUILibraryResources.QuickInfo_NoInformation));
                    para.IsEnabled = false;
                    document.Blocks.Add(para);
                    QuickInfoViewer.Document = document;
                }
                else
                {
                    // All sections share this one paragraph. Each section that produces content
                    // ends with its own LineBreak, so the sections appear as separate lines of a
                    // single block.
                    para.Margin = new Thickness(1, 10, 1, 20);
                    para.Padding = new Thickness(1);
                    para.BorderThickness = new Thickness(0);
                    para.TextAlignment = TextAlignment.Left;

                    // Sections follow the server order of the entries. An entry whose TargetPartId
                    // is not one of the four handled ids adds nothing.
                    foreach (QuickInformationDTO quickInformationDto in quickInformationDTOs)
                    {
                        this.GetquickInfoPara(quickInformationDto, para);
                    }

                    document.Blocks.Add(para);
                    QuickInfoViewer.Document = document;
                    // Keeps the page size tracking the viewer with the same 30 and 10 offsets
                    // after layout changes. The subscription is made on each successful rendering.
                    QuickInfoViewer.SizeChanged += QuickInfoViewer_SizeChanged;
                }
            }
            catch (Exception e)
            {
                // Traced as a warning with the full exception text; the viewer keeps whatever
                // document it already had.
                RTCTrace.Msg(TraceLevel.Warning, "EditorQuickInformationWidget::FetchQuickInfoPresentation: errors " + e);
            }
        }

        /// <summary>
        /// Construct the tool tip from Subscriber list to be displayed while hovering over the subscriber's count.
        /// </summary>
        /// <param name="subs">Subscribers list.</param>
        /// <param name="titleStr">Subscriber's title.</param>
        /// <returns></returns>
        private FlowDocumentScrollViewer GetPrefixToolTipForSubscription(List<WorkItemContributorWrapper> subs, String titleStr)
        {
            // Builds a bold title followed by a List with one item per subscriber name. On failure
            // it traces the exception and returns an empty viewer from GetFlowDocumentForToolTip,
            // so the caller always gets a viewer.
            try
            {
                Paragraph titlePara = new Paragraph
                {
                    FontWeight = FontWeights.Bold
                };
                titlePara.Inlines.Add(titleStr);
                titlePara.Padding = new Thickness(1);
                titlePara.BorderThickness = new Thickness(0);

                // The FlowDocument constructor makes the title the first block; the list is added
                // after it.
                FlowDocument document = new FlowDocument(titlePara);
                document.FontSize = 12;
                document.FontFamily = new FontFamily("Verdana");
                document.PagePadding = new Thickness(1);
                document.TextAlignment = TextAlignment.Left;

                System.Windows.Documents.List list = new System.Windows.Documents.List();
                list.Margin = new Thickness(1, 1, 1, 1);
                list.TextAlignment = TextAlignment.Left;

                //// Create and add list items.
                foreach (WorkItemContributorWrapper sub in subs)
                {
                    var listTitle = new Paragraph();
                    listTitle.TextIndent = 1;
                    listTitle.Padding = new Thickness(1);
                    listTitle.BorderThickness = new Thickness(0);
                    listTitle.Inlines.Add(sub.UserName);

                    list.ListItems.Add(new ListItem(listTitle));
                }


                document.Blocks.Add(list);
                // A fixed page width of 200 units, so longer names wrap.
                document.PageWidth = 200;
                document.IsOptimalParagraphEnabled = false;

                FlowDocumentScrollViewer myFlowDocumentScrollViewer = this.GetFlowDocumentForToolTip();
                myFlowDocumentScrollViewer.Document = document;
                return myFlowDocumentScrollViewer;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EditorQuickInformationWidget::GetPrefixToolTipForSubscription: errors " + e.ToString());
            }
            return this.GetFlowDocumentForToolTip();
        }


        /// <summary>
        /// Construct the tool tip which will be displayed when the user hovers over approvals prefix title.
        /// </summary>
        /// <param name="linkHeader"></param>
        /// <param name="prefixText"></param>
        /// <returns></returns>
        private FlowDocumentScrollViewer GetPrefixToolTipForApproval(EditorApprovalDataFields linkHeader, String prefixText)
        {
            // The approval tooltip shows the bold prefix text, then one list line per distinct
            // state, each giving the state's count and label.
            try
            {

                Paragraph titlePara = new Paragraph
                {
                    FontWeight = FontWeights.Bold
                };
                titlePara.Inlines.Add(prefixText);
                titlePara.Padding = new Thickness(1);
                titlePara.BorderThickness = new Thickness(0);

                FlowDocument document = new FlowDocument(titlePara);
                document.FontSize = 12;
                document.FontFamily = new FontFamily("Verdana");
                document.PagePadding = new Thickness(1);
                System.Windows.Documents.List list = new System.Windows.Documents.List();


                // Two maps keyed by state id: the count map tallies approvals per state, and the
                // label map keeps the label seen with the first approval in that state. Approvals
                // with no state are skipped. For example, two approvals in one state and one in
                // another produce a line with 2 and a line with 1, each followed by its state
                // label.
                Dictionary<String, int> collectStateCountMap = new Dictionary<String, int>();
                Dictionary<String, String> collectStateLabelMap = new Dictionary<String, String>();
                if (linkHeader.Approvals != null && linkHeader.Approvals.Count > 0)
                {
                    foreach (ApprovalsData approvalsData in linkHeader.Approvals)
                    {
                        if (approvalsData.State != null)
                        {
                            if (collectStateCountMap.ContainsKey(approvalsData.State.StateId))
                            {
                                collectStateCountMap[approvalsData.State.StateId] = collectStateCountMap[approvalsData.State.StateId] + 1;
                            }
                            else
                            {
                                collectStateCountMap.Add(approvalsData.State.StateId, 1);
                                collectStateLabelMap.Add(approvalsData.State.StateId, approvalsData.State.Label);
                            }
                        }
                    }
                }

                // Create and add list items.
                System.Collections.Generic.ICollection<String> keys = collectStateCountMap.Keys;
                foreach (String key in keys)
                {
                    var listTitle = new Paragraph();
                    int count = collectStateCountMap[key];

                    // Each line is the count, then the single-space resource, then the state's
                    // label.
                    listTitle.Inlines.Add(new Run(count + ""));
                    listTitle.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                    listTitle.Inlines.Add((collectStateLabelMap[key]));

                    list.ListItems.Add(new ListItem(listTitle));
                }


                document.Blocks.Add(list);
                document.PageWidth = 200;
                document.IsOptimalParagraphEnabled = false;

                FlowDocumentScrollViewer myFlowDocumentScrollViewer = this.GetFlowDocumentForToolTip();
                myFlowDocumentScrollViewer.Document = document;
                return myFlowDocumentScrollViewer;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EditorQuickInformationWidget::GetPrefixToolTipForApproval: errors " + e.ToString());
            }
            return this.GetFlowDocumentForToolTip();
        }

        /// <summary>
        /// Construct the Title's tool tip for Links, Approval and Attachment category.
        /// </summary>
        /// <param name="linkData">Data for EditorLinksDataFields.</param>
        /// <returns></returns>
        private FlowDocumentScrollViewer GetPrefixTooltipForLinkdata(EditorLinksDataFields linkData, String inputTitle)
        {
            try
            {
                Paragraph titlePara = new Paragraph
                {
                    FontWeight = FontWeights.Bold
                };
                // The title combines the caller's title with the number of links through the
                // tooltip format resource. The list below it shows each link's comment.
                Run titleRun = new Run(String.Format(WorkItemUILibraryResources.QuickInfo_ToolTip_FORMAT, inputTitle, linkData.LinkDataList.Count));
                titlePara.Inlines.Add(titleRun);
                titlePara.Padding = new Thickness(1);
                titlePara.BorderThickness = new Thickness(0);

                FlowDocument document = new FlowDocument(titlePara);
                document.FontSize = 12;
                document.FontFamily = new FontFamily("Verdana");
                document.PagePadding = new Thickness(1);

                System.Windows.Documents.List list = new System.Windows.Documents.List();
                list.Margin = new Thickness(1, 1, 1, 1);
                list.TextAlignment = TextAlignment.Left;

                //// Create and add list items.
                foreach (LinkData mylinkData in linkData.LinkDataList)
                {
                    var listTitle = new Paragraph();
                    listTitle.TextIndent = 1;
                    listTitle.Padding = new Thickness(1);
                    listTitle.BorderThickness = new Thickness(0);
                    listTitle.Inlines.Add(mylinkData.Comment);
                    list.ListItems.Add(new ListItem(listTitle));
                }


                document.Blocks.Add(list);
                // NaN lets the page width follow the content instead of the fixed 200 units used
                // by the other tooltips.
                document.PageWidth = double.NaN;
                document.IsOptimalParagraphEnabled = false;

                FlowDocumentScrollViewer myFlowDocumentScrollViewer = this.GetFlowDocumentForToolTip();
                myFlowDocumentScrollViewer.Document = document;
                return myFlowDocumentScrollViewer;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EditorQuickInformationWidget::GetPrefixTooltipForLinkdata: errors " + e.ToString());
            }
            return this.GetFlowDocumentForToolTip();
        }


        // Suffix click handler for Links, Subscription and Attachment's suffix links (Single Count).
        // As per current design only hyperlinks are supported so don't need to focus to the specific tab.
        private void OnClickOfSuffixLinks(object sender, RoutedEventArgs e)
        {
            // Passes the original sender and event arguments straight to the shared flow-document
            // link handler; nothing in this class decides what opens.
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
        }

        // Prefix Hyperlink click handler (Text Portion click). Will take user on the specific tab.
        private void OnPrefixHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Title hyperlinks carry the presentation's TargetPartId in TargetName. Clicks from
            // anything that is not a hyperlink, or from a hyperlink without a TargetName, are
            // ignored.
            Hyperlink curLink = e.OriginalSource as Hyperlink;
            if (curLink == null)
            {
                return;
            }

            String targetId = curLink.TargetName;
            if (String.IsNullOrEmpty(targetId))
            {
                return;
            }

            // Let Quick information handle this event.
            this.EditorTab.FocusOnTabWithPresentation(targetId);
        }

        /// <summary>
        /// Seucondary level processing to load paragraph based on Quick infor DTO data.
        /// </summary>
        /// <param name="quickInformationDto"></param>
        /// <param name="paragraph"></param>
        private void GetquickInfoPara(QuickInformationDTO quickInformationDto, Paragraph paragraph)
        {
            // Dispatches on the entry's presentation part id. Each case appends inlines to the
            // shared paragraph and ends its content with a LineBreak.
            switch (quickInformationDto.TargetPartId)
            {
                case "com.ibm.team.workitem.presentation.links":
                    {
                        // Links case: the link data list is read from the editor data on every
                        // call rather than cached here.
                        List<EditorLinksDataFields> editorLinksData = this.EditorTab.GetEditorData().GetWorkItemLinkDataList();
                        if (editorLinksData == null)
                        {
                            return;
                        }
                        // Picks the first link group whose Id equals the entry's link type id and
                        // whose direction matches IsSourceLink. The same link type in the other
                        // direction is a different group.
                        EditorLinksDataFields matchEditorLinksData = editorLinksData.Find(mydata => mydata.Id == quickInformationDto.LinkTypeId && mydata.IsSource == quickInformationDto.IsSourceLink);

                        if (matchEditorLinksData != null && matchEditorLinksData.LinkDataList != null)
                        {
                            // ChangeSet and BuildResult groups get numbered suffixes, WorkItem
                            // groups get the id taken from each comment, and any other item type
                            // shows only the title in the query-link format, with no suffixes.
                            if (matchEditorLinksData.ItemType != null && (matchEditorLinksData.ItemType.Equals("ChangeSet") || matchEditorLinksData.ItemType.Equals("BuildResult")))
                            {
                                Hyperlink titleHyperlink = this.GetHyperlinkedPrefixTitle(quickInformationDto.Title, matchEditorLinksData.IconUrl, matchEditorLinksData.LinkDataList.Count, quickInformationDto.TargetPartId);
                                titleHyperlink.ToolTip = this.GetPrefixTooltipForLinkdata(matchEditorLinksData, quickInformationDto.Title);
                                paragraph.Inlines.Add(titleHyperlink);

                                // The label uses iter before it is incremented, so the first link
                                // reads "#1" and iter becomes 2. A comma follows while iter is at
                                // most the list count, so with three links commas follow only "#1"
                                // and "#2". When iter reaches 5 and there are more than four
                                // links, "..." is appended after the fourth suffix and the loop
                                // stops. With exactly four links, all four show and no "..." is
                                // added.
                                int iter = 1;
                                foreach (LinkData linkData in matchEditorLinksData.LinkDataList)
                                {
                                    Hyperlink linkNumberHyperlink = new Hyperlink(new Run("#" + iter++));
                                    // The Uri constructor throws on a null or malformed Weburi.
                                    // That exception leaves this method and is handled by the
                                    // catch in SetFetchQuickInfoPresentation.
                                    linkNumberHyperlink.NavigateUri = new Uri(linkData.Weburi);
                                    linkNumberHyperlink.Click += this.OnClickOfSuffixLinks;
                                    linkNumberHyperlink.Tag = linkData;
                                    // An empty-string ToolTip still counts as a set tooltip, so
                                    // WPF raises ToolTipOpening, where a rich hover is shown
                                    // instead. The Tag carries the LinkData that the hover needs.
                                    linkNumberHyperlink.ToolTip = string.Empty;
                                    linkNumberHyperlink.ToolTipOpening += this.OnToolTipOpeningofSuffixLinks;
                                    // An empty decoration collection removes the default hyperlink
                                    // underline.
                                    linkNumberHyperlink.TextDecorations = new TextDecorationCollection();

                                    paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                    paragraph.Inlines.Add(linkNumberHyperlink);
                                    if (matchEditorLinksData.LinkDataList.Count > 1 && iter <= matchEditorLinksData.LinkDataList.Count)
                                    {
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.COMMA);
                                    }
                                    if (iter == 5 && matchEditorLinksData.LinkDataList.Count > 4)
                                    {
                                        Hyperlink linkViewAllHyperlink = new Hyperlink(new Run("..."));
                                        // The "..." link takes the title's tooltip, which lists
                                        // every link, so the links not shown as suffixes can still
                                        // be seen on hover.
                                        linkViewAllHyperlink.NavigateUri = titleHyperlink.NavigateUri;
                                        linkViewAllHyperlink.Click += this.OnPrefixHyperlinkClick;
                                        linkViewAllHyperlink.ToolTip = this.GetPrefixTooltipForLinkdata(matchEditorLinksData, quickInformationDto.Title);
                                        linkViewAllHyperlink.TextDecorations = new TextDecorationCollection();

                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                        paragraph.Inlines.Add(linkViewAllHyperlink);
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                        break;
                                    }
                                    else
                                    {
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                    }
                                }

                            }
                            else if (matchEditorLinksData.ItemType != null && matchEditorLinksData.ItemType.Equals("WorkItem"))
                            {
                                // Here iter is incremented after the link is added, which gives
                                // the same comma and "..." rules as the numbered branch: at most
                                // four links, then "...".
                                int iter = 1;
                                Hyperlink titleHyperlink = this.GetHyperlinkedPrefixTitle(quickInformationDto.Title, matchEditorLinksData.IconUrl, matchEditorLinksData.LinkDataList.Count, quickInformationDto.TargetPartId);
                                titleHyperlink.ToolTip = this.GetPrefixTooltipForLinkdata(matchEditorLinksData, quickInformationDto.Title);
                                paragraph.Inlines.Add(titleHyperlink);

                                foreach (LinkData linkData in matchEditorLinksData.LinkDataList)
                                {
                                    // The link text is the id extracted from the link comment by
                                    // GetCommentForData, not the whole comment.
                                    Hyperlink linkHyperlink = new Hyperlink(new Run(this.GetCommentForData(linkData, matchEditorLinksData.Id)));
                                    linkHyperlink.NavigateUri = new Uri(linkData.Weburi);
                                    linkHyperlink.Click += this.OnClickOfSuffixLinks;
                                    linkHyperlink.Tag = linkData;
                                    linkHyperlink.ToolTip = string.Empty;
                                    linkHyperlink.ToolTipOpening += this.OnToolTipOpeningofSuffixLinks;
                                    linkHyperlink.TextDecorations = new TextDecorationCollection();

                                    paragraph.Inlines.Add(linkHyperlink);

                                    iter++;
                                    if (matchEditorLinksData.LinkDataList.Count > 1 && iter <= matchEditorLinksData.LinkDataList.Count)
                                    {
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.COMMA);
                                    }
                                    if (iter == 5 && matchEditorLinksData.LinkDataList.Count > 4)
                                    {
                                        Hyperlink linkViewAllHyperlink = new Hyperlink(new Run("..."));
                                        linkViewAllHyperlink.NavigateUri = titleHyperlink.NavigateUri;
                                        linkViewAllHyperlink.Click += this.OnPrefixHyperlinkClick;
                                        linkViewAllHyperlink.ToolTip = this.GetPrefixTooltipForLinkdata(matchEditorLinksData, quickInformationDto.Title);
                                        linkViewAllHyperlink.TextDecorations = new TextDecorationCollection();

                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                        paragraph.Inlines.Add(linkViewAllHyperlink);
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                        break;
                                    }
                                    else
                                    {
                                        paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                    }
                                }
                            }
                            else
                            {
                                // Other item types get the title only, with the count in the
                                // query-link format and a tooltip listing every comment.
                                Hyperlink queryLinkHyperLink = this.GetHyperlinkedPrefixOnlyTitle(quickInformationDto.Title, matchEditorLinksData.IconUrl, matchEditorLinksData.LinkDataList.Count, quickInformationDto.TargetPartId);
                                queryLinkHyperLink.ToolTip = this.GetPrefixTooltipForLinkdata(matchEditorLinksData, quickInformationDto.Title);
                                paragraph.Inlines.Add(queryLinkHyperLink);
                            }
                        }
                        else
                        {
                            // With no matching group, or a group without a link list, the entry
                            // adds nothing, not even a LineBreak.
                            return;
                        }
                        paragraph.Inlines.Add(new LineBreak());
                        break;
                    }

                case "com.ibm.team.workitem.attribute.subscriptions":
                    {
                        // Subscriptions case: a null or empty subscriber list skips the entry
                        // entirely. The title uses the user icon from the image pool and the
                        // subscriber count.
                        List<WorkItemContributorWrapper> wrapperList = this.EditorTab.GetEditorData().GetWorkItemSubscribersList();
                        if (wrapperList == null || wrapperList.Count <= 0)
                        {
                            break;
                        }
                        Hyperlink titleHyperlink = this.GetHyperlinkedPrefixTitle(quickInformationDto.Title, WorkItemImagePool.GetImageUri("user_obj.gif", "Navigator/"), wrapperList.Count, quickInformationDto.TargetPartId);
                        // The title tooltip lists every subscriber under a heading built from the
                        // tooltip format with the title and the count.
                        titleHyperlink.ToolTip = this.GetPrefixToolTipForSubscription(wrapperList, String.Format(WorkItemUILibraryResources.QuickInfo_ToolTip_FORMAT, quickInformationDto.Title, wrapperList.Count));
                        paragraph.Inlines.Add(titleHyperlink);

                        int iter = 1;
                        foreach (WorkItemContributorWrapper subWrapper in wrapperList)
                        {
                            // Each subscriber appears as the initials from GetInitials; the full
                            // user name and user id are in the suffix's own tooltip.
                            Hyperlink linkHyperlink = new Hyperlink(new Run(GetInitials(subWrapper.UserName)));

                            // The link target is the user editor format filled with the editor's
                            // repository URI and the subscriber's item id. The Tag holds the
                            // wrapper, no ToolTipOpening handler is attached, and the tooltip is
                            // the ready-made viewer from GetTooltipForSubscribers.
                            linkHyperlink.NavigateUri = new Uri(String.Format(USER_EDITOR_OPEN_URI, this.EditorTab.GetEditorData().Repository.ConnectionInfo.RepositoryURI, subWrapper.ItemId));
                            linkHyperlink.Click += this.OnClickOfSuffixLinks;
                            linkHyperlink.Tag = subWrapper;
                            linkHyperlink.ToolTip = this.GetTooltipForSubscribers(subWrapper);
                            linkHyperlink.TextDecorations = new TextDecorationCollection();


                            paragraph.Inlines.Add(linkHyperlink);

                            iter++;
                            if (wrapperList.Count > 1 && iter <= wrapperList.Count)
                            {
                                paragraph.Inlines.Add(WorkItemUILibraryResources.COMMA);
                            }
                            if (iter == 5 && wrapperList.Count > 4)
                            {
                                Hyperlink linkViewAllHyperlink = new Hyperlink(new Run("..."));
                                linkViewAllHyperlink.NavigateUri = titleHyperlink.NavigateUri;
                                linkViewAllHyperlink.Click += this.OnPrefixHyperlinkClick;
                                linkViewAllHyperlink.ToolTip = this.GetPrefixToolTipForSubscription(wrapperList, String.Format(WorkItemUILibraryResources.QuickInfo_ToolTip_FORMAT, quickInformationDto.Title, wrapperList.Count));
                                linkViewAllHyperlink.TextDecorations = new TextDecorationCollection();

                                paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                paragraph.Inlines.Add(linkViewAllHyperlink);
                                paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                break;
                            }
                            else
                            {
                                paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                            }
                        }
                        paragraph.Inlines.Add(new LineBreak());
                        break;
                    }

                case "com.ibm.team.workitem.presentation.attachments":
                    {
                        // Attachments are read from the same link data list as the links; only the
                        // group with the attachment link type id is used.
                        List<EditorLinksDataFields> attachmentData = this.EditorTab.GetEditorData().GetWorkItemLinkDataList();
                        if (attachmentData == null)
                        {
                            break;
                        }
                        foreach (EditorLinksDataFields editorLinksDataFields in attachmentData)
                        {
                            if (editorLinksDataFields.Id != null && editorLinksDataFields.Id.Equals("com.ibm.team.workitem.linktype.attachment"))
                            {
                                List<LinkData> attachmentList = editorLinksDataFields.LinkDataList;
                                if (attachmentList != null)
                                {
                                    Hyperlink titleHyperlink = this.GetHyperlinkedPrefixTitle(quickInformationDto.Title, editorLinksDataFields.IconUrl, editorLinksDataFields.LinkDataList.Count, quickInformationDto.TargetPartId);
                                    titleHyperlink.ToolTip = this.GetPrefixTooltipForLinkdata(editorLinksDataFields, quickInformationDto.Title);
                                    paragraph.Inlines.Add(titleHyperlink);
                                    int iter = 1;


                                    foreach (LinkData mylinkData in attachmentList)
                                    {
                                        // Weburi is preferred and Url is the fallback. With
                                        // neither, the hyperlink gets no NavigateUri.
                                        Uri webUri = mylinkData.Weburi != null ? new Uri(mylinkData.Weburi) : (mylinkData.Url != null ? new Uri(mylinkData.Url) : null);
                                        string titileStr = mylinkData.Comment;
                                        // When the link target is an AttachmentDTO, the suffix
                                        // shows its Id instead of the comment. The tooltip then
                                        // shows that label followed by the comment.
                                        AttachmentDTO attachmentDto = mylinkData.Target as AttachmentDTO;
                                        if (attachmentDto != null)
                                        {
                                            titileStr = attachmentDto.Id.ToString();
                                        }

                                        Hyperlink linkHyperlink = new Hyperlink(new Run(titileStr));
                                        linkHyperlink.Click += this.OnClickOfSuffixLinks;
                                        linkHyperlink.NavigateUri = webUri;
                                        linkHyperlink.Tag = mylinkData;
                                        linkHyperlink.TextDecorations = new TextDecorationCollection();
                                        linkHyperlink.ToolTip = this.GetSuffixToolTipForAttachments(titileStr, mylinkData.Comment);
                                        paragraph.Inlines.Add(linkHyperlink);
                                        iter++;
                                        if (attachmentList.Count > 1 && iter <= attachmentList.Count)
                                        {
                                            paragraph.Inlines.Add(WorkItemUILibraryResources.COMMA);
                                        }

                                        // Same limit as the other cases: four attachments, then
                                        // "...". This "..." takes the tooltip built for the fourth
                                        // attachment.
                                        if (iter == 5 && attachmentList.Count > 4)
                                        {
                                            Hyperlink linkViewAllHyperlink = new Hyperlink(new Run("..."));
                                            linkViewAllHyperlink.NavigateUri = titleHyperlink.NavigateUri;
                                            linkViewAllHyperlink.Click += this.OnPrefixHyperlinkClick;
                                            linkViewAllHyperlink.ToolTip = this.GetSuffixToolTipForAttachments(titileStr, mylinkData.Comment);
                                            linkViewAllHyperlink.TextDecorations = new TextDecorationCollection();

                                            paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                            paragraph.Inlines.Add(linkViewAllHyperlink);
                                            paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                            break;
                                        }
                                        else
                                        {
                                            paragraph.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                        }
                                    } // Add a break to get a new line for the next attribute when there is data
                                }
                                // Added once the attachment group is found, even when its list is
                                // null, so the group always ends its own line.
                                paragraph.Inlines.Add(new LineBreak());
                                // Leaves the loop over link groups after the first attachment
                                // group; the break that follows the loop then leaves the switch.
                                break;
                            } // break out of the Attachment part of data loop
                        }

                        break;
                    }

                case "com.ibm.team.workitem.presentation.approvals":
                    {
                        // Approvals case: one line per approval group, each a single hyperlink
                        // with an icon, a summary title and a state-breakdown tooltip. There are
                        // no suffix links and no "..." limit.
                        List<EditorApprovalDataFields> approvalsData = this.EditorTab.GetEditorData().GetWorkItemApprovalsList();
                        if (approvalsData != null)
                        {
                            foreach (EditorApprovalDataFields tmpApp in approvalsData)
                            {

                                Uri iconUrl = tmpApp.ApprovalType != null ? tmpApp.ApprovalType.IconUrl : tmpApp.CumulativeState.IconUrl; //Cumulative is always there. We will get image from that as cumulative will in turn get its image from approval type

                                // Icons are sized to 16 by 16, matching the title icons of the
                                // other sections.
                                Image imageControl = WorkItemImagePool.GetImageFromIconUrl(iconUrl);
                                imageControl.Height = 16;
                                imageControl.Width = 16;
                                // The same title string is also used as the tooltip heading.
                                String linkTitleString = this.GetApprovaltitle(tmpApp);

                                Hyperlink approvalHyperlink = new Hyperlink();
                                approvalHyperlink.Inlines.Add(imageControl);
                                approvalHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                approvalHyperlink.Inlines.Add(linkTitleString);
                                approvalHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                                // TargetName lets OnPrefixHyperlinkClick focus the tab for this
                                // presentation part.
                                approvalHyperlink.TargetName = quickInformationDto.TargetPartId;
                                approvalHyperlink.Click += this.OnPrefixHyperlinkClick;
                                approvalHyperlink.ToolTip = this.GetPrefixToolTipForApproval(tmpApp, linkTitleString);
                                approvalHyperlink.TextDecorations = new TextDecorationCollection();
                                paragraph.Inlines.Add(approvalHyperlink);
                                paragraph.Inlines.Add(new LineBreak());
                            }
                        }
                        break;
                    }
                default:
                    // Part ids other than the four handled ones add nothing to the paragraph.
                    return;
            }
        }

        private FlowDocumentScrollViewer GetTooltipForSubscribers(WorkItemContributorWrapper sub)
        {
            try
            {
                // A single-paragraph tooltip showing the user name and user id in the subscriber
                // tooltip format.
                FlowDocument document = new FlowDocument();
                document.FontSize = 12;
                document.FontFamily = new FontFamily("Verdana");
                document.PagePadding = new Thickness(1);

                var para = new Paragraph();
                String displayStr = String.Format(WorkItemUILibraryResources.Editor_Quickinfo_Subscriber_Tooltip_Format, sub.UserName, sub.UserId);
                para.Inlines.Add(displayStr);

                document.Blocks.Add(para);
                // The width scales with the text at 8 units per character, so a 25-character
                // string gets a 200-unit page.
                document.PageWidth = 8 * displayStr.Length;
                document.TextAlignment = TextAlignment.Left;
                document.IsOptimalParagraphEnabled = false;

                FlowDocumentScrollViewer myFlowDocumentScrollViewer = this.GetFlowDocumentForToolTip();
                myFlowDocumentScrollViewer.Document = document;
                return myFlowDocumentScrollViewer;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EditorQuickInformationWidget::GetTooltipForSubscribers: errors " + e.ToString());
            }

            return this.GetFlowDocumentForToolTip();
        }

        private FlowDocumentScrollViewer GetSuffixToolTipForAttachments(String linkComment, String comment)
        {
            try
            {
                // Shows the attachment label, a space, then the comment, on a 200-unit page where
                // longer text wraps.
                FlowDocument document = new FlowDocument();
                document.FontSize = 12;
                document.FontFamily = new FontFamily("Verdana");

                var para = new Paragraph();
                para.Inlines.Add(linkComment);
                para.Inlines.Add(WorkItemUILibraryResources.Single_Space);
                para.Inlines.Add(comment);
                document.Blocks.Add(para);
                document.PageWidth = 200;
                document.IsOptimalParagraphEnabled = false;


                FlowDocumentScrollViewer myFlowDocumentScrollViewer = this.GetFlowDocumentForToolTip();
                myFlowDocumentScrollViewer.Document = document;
                return myFlowDocumentScrollViewer;

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "EditorQuickInformationWidget::GetSuffixToolTipForAttachments: errors " + e.ToString());
            }
            return this.GetFlowDocumentForToolTip();
        }


        private void OnToolTipOpeningofSuffixLinks(object sender, ToolTipEventArgs e)
        {
            e.Handled = true; // To avoid Tooltip being double stacked.
            // Only LinkData tags get a rich hover. Cached hover data is shown directly. Hover data
            // that requires authentication is rebuilt against the editor's repository and stored
            // back on the LinkData for later hovers. With no hover data, nothing is shown.
            Hyperlink curLink = e.OriginalSource as Hyperlink;
            if (curLink == null)
            {
                return;
            }
            if (curLink.Tag is LinkData)
            {
                LinkData currentLinkData = curLink.Tag as LinkData;
                // The mouse position is taken relative to the hyperlink and converted to screen
                // coordinates through this widget; the resulting point is where the hover appears.
                Point tooltipPoint = this.PointToScreen(Mouse.GetPosition(curLink));

                String iconUriStr = null;
                // The icon URI is passed as a string, or as null when the link has none.
                if (currentLinkData.IconUri != null)
                {
                    iconUriStr = currentLinkData.IconUri.ToString();
                }

                if (currentLinkData.HoverData != null)
                {
                    if (currentLinkData.HoverData.RequiresAuthentication)
                    {
                        // Update it with authentication data if required
                        currentLinkData.HoverData = RichHoverUtil.ShowHover(this.EditorTab.GetEditorData().Repository, currentLinkData.Weburi, iconUriStr, currentLinkData.Comment, tooltipPoint);
                    }
                    else
                    {
                        RichHoverUtil.ShowHover(currentLinkData.HoverData, tooltipPoint);
                    }
                }
            }
            else if (curLink.Tag is WorkItemContributorWrapper)
            {
                Point tooltipPoint = this.PointToScreen(Mouse.GetPosition(curLink));
                string imgPath = WorkItemImagePool.GetImageUri("user_obj.gif", "Navigator/").AbsolutePath;
            }
        }

        private String GetApprovaltitle(EditorApprovalDataFields linkHeader)
        {
            // Trace: three approvals, two of them in the cumulative state, give max 2 and count 3.
            // Those two numbers fill ProgressBarWidget_ToolTip_Format1, whose text goes with the
            // cumulative label into WorkItemCopyIdSummaryText, and that result goes with the group
            // name into QuickInfo_ToolTip_FORMAT. With no approvals, both numbers stay 0.
            int count = 0;
            int max = 0;
            if (linkHeader.Approvals != null && linkHeader.Approvals.Count > 0)
            {
                // max counts approvals whose state id equals the cumulative state id. Approvals
                // with no state are left out of max but still count toward count.
                max = max + linkHeader.Approvals.Count(approvalsData => approvalsData.State != null && approvalsData.State.StateId.Equals(linkHeader.CumulativeState.StateId));
                count = linkHeader.Approvals.Count;
            }
            String detailedTitleStr = String.Format(WorkItemUILibraryResources.ProgressBarWidget_ToolTip_Format1, max, count);
            String sumamryId = String.Format(WorkItemUILibraryResources.WorkItemCopyIdSummaryText, linkHeader.CumulativeState.Label, detailedTitleStr);
            String titleStr = String.Format(WorkItemUILibraryResources.QuickInfo_ToolTip_FORMAT, linkHeader.Name, sumamryId);
            return titleStr;
        }

        private FlowDocumentScrollViewer GetFlowDocumentForToolTip()
        {
            // Shared viewer shell for every tooltip: no toolbar, no selection, not a tab stop and
            // hidden scrollbars, so only the document shows. When building a tooltip fails, this
            // empty viewer is returned as the fallback.
            FlowDocumentScrollViewer myFlowDocumentScrollViewer;
            myFlowDocumentScrollViewer = new FlowDocumentScrollViewer();
            myFlowDocumentScrollViewer.IsToolBarVisible = false;
            myFlowDocumentScrollViewer.IsSelectionEnabled = false;
            myFlowDocumentScrollViewer.IsTabStop = false;
            myFlowDocumentScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            myFlowDocumentScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            myFlowDocumentScrollViewer.Padding = new Thickness(1);
            return myFlowDocumentScrollViewer;
        }

        private Hyperlink GetHyperlinkedPrefixTitle(String titleString, Uri iconUrl, int count, String targetId)
        {
            // Title for sections with suffixes: a 16-pixel icon, the title and count in the prefix
            // format, a space on each side of the text, TargetName for tab focus and no underline.
            Image imageControl = WorkItemImagePool.GetImageFromIconUrl(iconUrl);
            imageControl.Height = 16;
            imageControl.Width = 16;
            imageControl.VerticalAlignment = VerticalAlignment.Center;
            imageControl.HorizontalAlignment = HorizontalAlignment.Left;

            Run titleString1 = new Run(String.Format(WorkItemUILibraryResources.QuickInfo_PrefixFormat, titleString, count));

            var titleHyperlink = new Hyperlink();
            titleHyperlink.Inlines.Add(imageControl);
            titleHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
            titleHyperlink.Inlines.Add(titleString1);
            titleHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
            titleHyperlink.TargetName = targetId;
            titleHyperlink.TextDecorations = new TextDecorationCollection();
            titleHyperlink.Click += this.OnPrefixHyperlinkClick;
            return titleHyperlink;
        }

        private Hyperlink GetHyperlinkedPrefixOnlyTitle(String titleString, Uri iconUrl, int count, String targetId)
        {
            // Same shape as GetHyperlinkedPrefixTitle, but the title and count are formatted with
            // the query-link format resource.
            Image imageControl = WorkItemImagePool.GetImageFromIconUrl(iconUrl);
            imageControl.Height = 16;
            imageControl.Width = 16;
            imageControl.VerticalAlignment = VerticalAlignment.Center;
            imageControl.HorizontalAlignment = HorizontalAlignment.Left;

            Run titleString1 = new Run(String.Format(WorkItemUILibraryResources.InitialWorkItemViewPage_QUERY_LINK_FORMAT, titleString, count));

            var titleHyperlink = new Hyperlink();
            titleHyperlink.Inlines.Add(imageControl);
            titleHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
            titleHyperlink.Inlines.Add(titleString1);
            titleHyperlink.Inlines.Add(WorkItemUILibraryResources.Single_Space);
            titleHyperlink.TargetName = targetId;
            titleHyperlink.TextDecorations = new TextDecorationCollection();
            titleHyperlink.Click += this.OnPrefixHyperlinkClick;
            return titleHyperlink;
        }


        /// <summary>
        /// An utility method to get the id part of a link's comment
        /// (the last word before the first colon).
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private String GetCommentForData(LinkData data, String id)
        {
            // Example: the comment "Task 123: text" splits at ':' into "Task 123", then at spaces
            // into two words, and "123" is returned. When the part before the first colon is a
            // single word, or the comment is null or empty, the comment is returned unchanged.
            String returnStr = data.Comment;
            try
            {
                if (String.IsNullOrEmpty(returnStr))
                {
                    return returnStr;
                }
                String[] comment = returnStr.Split(':');
                String[] allComments = comment[0].Split(' ');
                if (allComments.Length > 1)
                {
                    return allComments[allComments.Length - 1];
                }
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Error, "error splitting comment information for getting id in quick information " + "EditorQuickInformationWidget:GetCommentForData " + e.Message);
            }
            return returnStr;
        }

        /// <summary>
        /// An utility method to get users initials. 
        /// Admin --> A
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private String GetInitials(String userName)
        {
            String returnValue;
            try
            {
                // A null or empty name is returned unchanged. For example, "first middle last"
                // gives "FML". Two spaces in a row produce an empty part whose Substring throws;
                // the catch traces the error and the original name is returned.
                if (!String.IsNullOrEmpty(userName))
                {
                    String[] names = userName.Trim().ToUpper().Split(' ');
                    var sb = new StringBuilder();
                    foreach (String name in names)
                    {
                        sb.Append(name.Substring(0, 1));
                    }
                    returnValue = sb.ToString();
                    return returnValue;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, e.Message);
            }
            return userName;
        }

        private void QuickInfoViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reapplies the offsets used when the document was built: a page 30 units narrower and
            // 10 units shorter than the viewer, applied only when the viewer is larger than those
            // offsets. With no document, nothing happens.
            if (QuickInfoViewer.Document != null)
            {
                if (QuickInfoViewer.ActualWidth > 30)
                {
                    QuickInfoViewer.Document.PageWidth = QuickInfoViewer.ActualWidth - 30;
                }
                if (QuickInfoViewer.ActualHeight > 10)
                {
                    QuickInfoViewer.Document.PageHeight = QuickInfoViewer.ActualHeight - 10;
                }
            }
        }
    }
}
