/*
 * Fetches a work item's change history in the background and shows it as styled HTML in an
 * embedded WinForms web browser inside a WPF user control. SetWidgetDataContext resets the cached
 * HTML and the link-archiving flag, then calls RetrieveAndDisplayHistoryPresentation. That method
 * runs RetrieveHistoryPresentation through a non-blocking OperationRunner and passes the result to
 * DisplayHistoryPresentation. DisplayHistoryPresentation builds a page with
 * GetHtmlStringforDataList and generateCSS and assigns it to HtmlContent, which raises
 * PropertyChanged. Toggling the link checkbox repeats the fetch, and link clicks inside the page
 * are cancelled and handed to FlowDocumentLinksHandler. The retrieval step writes
 * isLinkArchivingEnabled and the display step reads it to decide whether the warning icon shows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.client.internalimpl;
using System.Windows.Forms.Integration;
using com.ibm.team.workitem.client;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorHistoryWidget.xaml
    /// </summary>
    public partial class EditorHistoryWidget : System.Windows.Controls.UserControl, INotifyPropertyChanged, IWorkItemEditorWidget
    {
        #region Constructor

        /// <summary>
        /// Creates the EditorHistoryWidget UI.
        /// </summary>
        public EditorHistoryWidget()
        {
            // InitializeComponent has to run first because it creates the named XAML elements
            // (WidgetBrowserControl, ShowLinksCheckBox, WarningIcon) that the following lines
            // configure.
            InitializeComponent();
            // Turns off the browser's context menu, script error dialogs and keyboard shortcuts,
            // and keeps scrollbars on, so the page can only be scrolled and have its links
            // clicked.
            WidgetBrowserControl.webBrowser.IsWebBrowserContextMenuEnabled = false;
            WidgetBrowserControl.webBrowser.ScriptErrorsSuppressed = true;
            WidgetBrowserControl.webBrowser.WebBrowserShortcutsEnabled = false;
            WidgetBrowserControl.webBrowser.ScrollBarsEnabled = true;

            // Pointing the browser control's DataContext at this widget lets its bindings resolve
            // against this widget's properties.
            WidgetBrowserControl.DataContext = this;
            ShowLinksCheckBox.Content = WorkItemUILibraryResources.EditorHistoryWidget_IncludeLinkHistory;
            WarningIcon.ToolTip = WorkItemUILibraryResources.EditorHistoryWidget_LinkWarning_Tooltip;
        }
        #endregion

        /// <summary>
        /// Holds the last generated history page; null means nothing is rendered yet, and the
        /// getter turns that into an empty string.
        /// </summary>
        private string htmlContent;

        /// <summary>
        /// Written by RetrieveHistoryPresentation and read by DisplayHistoryPresentation; it stays
        /// false, which leaves the warning icon visible, if the retrieval throws before the server
        /// query returns.
        /// </summary>
        private bool isLinkArchivingEnabled = false;

        /// <summary>
        /// Page shown by the browser control; reads never return null, and every assignment raises
        /// a change notification even when the value is unchanged.
        /// </summary>
        public string HtmlContent
        {
            get
            {
                return htmlContent ?? string.Empty;
            }
            set
            {
                this.htmlContent = value;
                // The notification is raised after the field is assigned so listeners read the new
                // page.
                this.OnPropertyChanged("HtmlContent");
            }
        }

        

        /// <summary>
        /// Register event handlers with controls as applicable.
        /// </summary>
        public void SubscribeToEvents()
        {
            // Checked and Unchecked share one handler, so any toggle triggers a fresh fetch; each
            // call adds one more registration, so pair it with UnSubscribeToEvents.
            WidgetBrowserControl.webBrowser.Navigating += this.webBrowser_Navigating;            
            ShowLinksCheckBox.Checked += showLinksCheckBox_Checked;
            ShowLinksCheckBox.Unchecked += showLinksCheckBox_Checked;
        }

        /// <summary>
        /// Unregister event handlers with controls as applicable.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            // In C#, removing a handler that was never added does nothing, which is what lets
            // SetWidgetCurrentValue call this before subscribing.
            WidgetBrowserControl.webBrowser.Navigating -= this.webBrowser_Navigating;            
            ShowLinksCheckBox.Checked -= showLinksCheckBox_Checked;
            ShowLinksCheckBox.Unchecked -= showLinksCheckBox_Checked;
        }

        #region IWorkItemEditorWidget implementation

        /// <summary>
        /// Says if the widget has an icon to display
        /// </summary>
        /// <returns></returns>
        public bool HasIconDisplay()
        {
            // The history view has no icon to show.
            return false;
        }

        /// <summary>
        /// Set the default value. see attribute metadata for defaultValueKind to know what to do with the default value - usage type: LOADED
        /// </summary>
        /// <param name="context">context that contains the work item and the path for the attribute</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // Catches only exceptions thrown while the fetch is being started, for example when
            // ControlAttribute is still null and its Label is read for the progress message.
            try
            {
                //// We need to reset this ensure that this refreshes appropriately.
                //// Even if the widget shows the same work item content.
                this.HtmlContent = null;
                // Reset so that a fresh load computes link archiving again instead of keeping the
                // value from an earlier item.
                this.isLinkArchivingEnabled = false;
                // Returns once the non-blocking operation is started; the history arrives later
                // through DisplayHistoryPresentation.
                this.RetrieveAndDisplayHistoryPresentation();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.ErrorOpenWorkItem, e);
            }
        }
        

        /// <summary>
        /// Set the default value. see attribute metadata for defaultValueKind to know what to do with the default value - useage type: LOADED
        /// </summary>
        /// <param name="context">context that contains the work item and the path for the attribute</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            // Unsubscribing before subscribing leaves exactly one registration of each handler, no
            // matter how often this is called.
            UnSubscribeToEvents();
            IsValueSet = true;
            SubscribeToEvents();
        }

        /// <summary>
        /// Set the default value. see attribute metadata for defaultValueKind to know what to do with the default value - useage type: CREATION
        /// </summary>
        /// <param name="context">context that contains the work item and the path for the attribute</param>
        public void SetWidgetModifiedValue(object context)
        {
        }

        /// <summary>
        /// override this method to update the save data stored in editor tab during save
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// RetrieveHistoryPresentation calls GetEditorData on this, so it must be set before any
        /// fetch starts.
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Its Label is formatted into the progress message, so it must be non-null before
        /// SetWidgetDataContext or a checkbox toggle.
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard
        {
            get;
            set;
        }

        /// <summary>
        /// Always reports a valid value; the widget holds nothing that the user edits.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        /// <summary>
        /// Unregisters event handlers and releases the browser control.
        /// </summary>
        public void CleanUp()
        {
            // Handlers are removed before the browser is released so that no navigation or
            // checkbox event runs against a cleaned-up control.
            UnSubscribeToEvents();
            WidgetBrowserControl.Cleanup();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        #region Helpers
        protected void OnPropertyChanged(string propertyName)
        {

            // Raises the event only when at least one listener is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }






        /// <summary>
        /// Appends two style blocks to buf, so it must be called between head tags. Colours go
        /// through MarkupUtil.toCSS and fonts come from the default FontData. Where both blocks
        /// style the same selector, the later rule wins by normal CSS cascade: a:visited is #0000FF
        /// in the first block but gray in the second, so visited links render gray.
        /// </summary>
        private static void generateCSS(StringBuilder buf)
        {
            System.Drawing.Color TITLE_COLOR = System.Drawing.Color.RoyalBlue;
            System.Drawing.Color SEPARATOR_LIGHT = System.Drawing.Color.LightGray;
            System.Drawing.Color SEPARATOR_BLUE = System.Drawing.Color.LightBlue;
            // Supplies the name and height used for the timeline title and subtitle fonts; the
            // title uses Height + 3, so a default height of 8 gives 11.
            FontData DEFAULT_FONT = FontData.GetDefaultFont();

            // The first block sets base fonts, table spacing, link decoration and diff colours.
            buf.Append("<style type=\"text/css\">body { overflow: auto; }\n");

            buf.Append(".{" +
                "  font-family: Tahoma; font-size: 8pt;" +
                " } ");

            buf.Append("div.item { " +
                "margin: 0px; padding-top: 2px; padding-bottom: 2px; " +
                " font-family: Tahoma; font-size: 8pt; font-weight: normal; " +
                "} ");

            buf.Append("div.teaser { " +
                " font-family: Tahoma; font-size: 8pt; font-weight: normal; " +
                "} ");

            buf.Append("table { " +
                " font-family: Tahoma; font-size: 8pt; font-weight: normal; " + "border-collapse: collapse; " +
                "}");


            // The changes table and its cells get a 1px light-gray border with collapsed borders,
            // so adjoining cell borders merge into single lines.
            buf.Append("td { padding-left: 10px; padding-right: 10px; }" +
                "th { padding-left: 10px; padding-right: 10px; text-align: left; }" +

                "table.changes { " +
                "border: 1px solid rgb(200,200,200); " +
                "font-family: Tahoma; font-size: 8pt; font-weight: normal; border-collapse: collapse; margin-top: 3px;" +
                "}" +

                "table.changes td { " +
                "border: 1px solid rgb(200,200,200); " +
                "vertical-align: top; " +
                "padding: 3px; " +
                "}" +
                "table.changes th { " +
                "border: 1px solid rgb(200,200,200); " +
                "padding: 3px; " +
                "text-align: left; " +
                "}");


            // Removed text (del) gets a light red background and inserted text (ins) a light green
            // one, which marks the diff content inside each change.
            buf.Append("a:link { text-decoration: none; } a:visited { color:#0000FF; text-decoration: none; } a:hover { text-decoration: underline; } " +
              "del {\n" +
              "background-color: rgb(255,229,229);\n" +
              "}\n" +

              "ins {\n" +
              "background-color: rgb(229,242,229);\n" +
              "}\n" +
            "</style>");


            // The second block overrides link colours and adds the timeline, header, showAll and
            // filtered-count styles.
            buf.Append("<style type=\"text/css\">\n");

            // Default/normal link appearance
            buf.Append("a { color: gray; text-decoration: none; }\n");
            buf.Append("a:hover { text-decoration: underline; }\n");
            buf.Append("a:link { color: gray; text-decoration: none; }\n");
            buf.Append("a:visited { color: gray; text-decoration: none; }\n");
            buf.Append("a:visited:hover { color: gray; text-decoration: underline; }\n");
            // special highlighted link appearance
            buf.Append("div.showAll a { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; }");
            buf.Append("div.showAll a:hover { text-decoration: underline; }\n");
            buf.Append("div.showAll a:link { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; text-decoration: none; }\n");
            buf.Append("div.showAll a:visited { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; text-decoration: none; }\n");
            buf.Append("div.showAll a:visited:hover { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; text-decoration: underline; }\n");

            buf.Append("table { border-color: rgb(200,200,200); }\n");
            buf.Append("td { border-color: rgb(200,200,200); } \n");
            buf.Append("th { border-color: rgb(200,200,200); } \n");
            buf.Append("tr { border-color: rgb(200,200,200); } \n");
            buf.Append("table.timelineBox { padding: 0; margin: 0; }\n");
            buf.Append("td.timelineBox { padding: 0; margin: 0; } \n");
            buf.Append("th.timelineBox { padding: 0; margin: 0; } \n");
            buf.Append("tr.timelineBox { padding: 0; margin: 0; } \n");
            buf.Append("div.timelineBox { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; padding-left: 5px; padding-top: 2px; padding-bottom: 3px; ");
            // The timeline title is bold and three units larger than the default font height.
            buf.Append(MarkupUtil.getFont(DEFAULT_FONT.FontName, DEFAULT_FONT.Height + 3, FontStyles.Normal, FontWeights.Bold)).Append(" } \n");
            buf.Append("div.timelineBoxSubTitle { color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; padding-top: 2px; padding-bottom: 3px; ");
            buf.Append(MarkupUtil.getFont(DEFAULT_FONT.FontName, DEFAULT_FONT.Height, FontStyles.Normal, FontWeights.Normal)).Append(" } \n");
            buf.Append("div.timelineBoxSeparator1 { margin-left: 5px; width: 100%; height: 1px; " +
                "background-color: " + MarkupUtil.toCSS(SEPARATOR_LIGHT) + "; }\n");
            buf.Append("div.timelineBoxSeparator2 { margin-left: 5px; width: 100%; height: 1px; " +
                "background-color: " + MarkupUtil.toCSS(SEPARATOR_BLUE) + "; }\n");
            // Item tables take 98% of the width.
            buf.Append("table.item { width: 98%; }\n");
            buf.Append("div.header { padding-top: 2px; padding-bottom: 2px; } ");
            buf.Append("div.showAll { padding-top: 2px; padding-bottom: 2px; ");
            buf.Append(MarkupUtil.getFont(DEFAULT_FONT.FontName, DEFAULT_FONT.Height));
            buf.Append(" font-weight:bold; " +
                " }\n");
            buf.Append("div.content { margin-left: 10px; padding: 10px; }\n");
            buf.Append("span.date { color: gray; }\n");
            // The filtered-versus-total box is right-aligned in the title colour at the default
            // font size.
            buf.Append("div.filteredVsTotalBox { text-align: right; color: " + MarkupUtil.toCSS(TITLE_COLOR) + "; padding: 0; margin: 0; ");
            buf.Append(MarkupUtil.getFont(DEFAULT_FONT.FontName, DEFAULT_FONT.Height));
            buf.Append(" }\n");

            // Diff styling
            buf.Append("del {\n" +
              "  background-color: rgb(255,229,229);\n" +
              "}\n" +
              "ins {\n" +
              "  background-color: rgb(229,242,229);\n" +
              "}\n");

            // Styles input buttons of class commentButton with dark green text on a light
            // background.
            buf.Append("input.commentButton { color:#050; " +
            "font-family: Tahoma; font-size: 8pt; background-color: #fed;" +
                 " text-align: center;}");
            buf.Append("</style>\n");
        }

        #endregion

        /// <summary>
        /// handles all the links
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {

            // do nothing if the link is null as it happens in some old work items (not sure the reason)
            if (e.Url != null && !e.Url.AbsolutePath.Equals("blank"))
            {
                // Any navigation with a URL whose absolute path is not "blank" is sent to
                // FlowDocumentLinksHandler and then cancelled, so the browser never leaves the
                // rendered page; about:blank, whose absolute path is "blank", is allowed through.
                FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(WidgetBrowserControl, e.Url);
                //cancel the original click event
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Builds a complete HTML page from the change list and returns null when the list is null
        /// or empty. It reverses dataList in place, so after the call the caller's list is in the
        /// new order.
        /// </summary>
        private static string GetHtmlStringforDataList(List<EditorZenvoNoremDataFields> dataList)
        {
            if (dataList == null)
            {
                return null;
            }
            if (dataList.Count > 0)
            {
                StringBuilder retVal = new StringBuilder();

                retVal.Append("<html>\n<head>\n");
                // Declares UTF-8 so that non-ASCII user names and content render correctly.
                retVal.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">\n");
                // Styles are written inside the head, before the body that uses them.
                generateCSS(retVal);
                retVal.Append("</head>");
                retVal.Append("<BODY>");
                retVal.Append("<hr/>");

                // We need the changes in reverse time order for display.
                dataList.Reverse();
                // Wraps all entries in a size-2 font element.
                retVal.Append("<font size=\"2\">");
                foreach (EditorZenvoNoremDataFields entry in dataList)
                {
                    retVal.Append("<h5>");
                    // The user name and formatted date are HTML-encoded before being placed into
                    // the resource header format.
                    string header = string.Format(WorkItemUILibraryResources.Editor_History_ChangeHeader, System.Net.WebUtility.HtmlEncode(entry.ModifiedUser.Name), System.Net.WebUtility.HtmlEncode(DateLabelProvider.GetDateLabel(entry.ModifiedDate)));
                    retVal.Append(header);
                    retVal.Append("</h5>");

                    String content = entry.Content;
                    // Content is appended unencoded, so any markup it contains renders as HTML.
                    retVal.Append(content);
                    retVal.Append("<br/>");
                    // Each entry is followed by a break, rule, break separator.
                    retVal.Append("<hr/>");
                    retVal.Append("<br/>");
                }

                retVal.Append("</font>");
                retVal.Append("</body>");
                retVal.Append("</html>");
                return retVal.ToString();
            }
            // An empty list gives null, just like a null list, so the display step leaves the
            // current page unchanged.
            return null;
        }

        /// <summary> Handler for showLinks checkbox </summary>
        private void showLinksCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checking and unchecking both run a full fetch with the checkbox's new state.
            RetrieveAndDisplayHistoryPresentation();
        }

        /// <summary>
        /// Retrieves and displays the history presentation
        /// </summary>
        private void RetrieveAndDisplayHistoryPresentation()
        {            
            // The status viewer shows a fetch message built from the attribute label while the
            // operation runs.
            IProgressViewer statusViewer =
                            ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, string.Format(WorkItemUILibraryResources.Editor_GenericFetchMessage, ControlAttribute.Label));

            // The runner takes an object input and produces the list of change entries.
            OperationRunner<object, List<EditorZenvoNoremDataFields>> operation = new OperationRunner<object, List<EditorZenvoNoremDataFields>>(statusViewer);
            // Non-blocking, so the UI stays responsive during the server calls.
            operation.IsBlocking = false;           
            // IsChecked (a bool?) is passed as the input to RetrieveHistoryPresentation;
            // DisplayHistoryPresentation receives that same input, the returned list, a cancel
            // flag and any error.
            operation.Run(RetrieveHistoryPresentation, ShowLinksCheckBox.IsChecked, DisplayHistoryPresentation);            
        }

        /// <summary>
        /// Includes code to get the history content synchronously.
        /// </summary>
        /// <param name="showLinks"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        private List<EditorZenvoNoremDataFields> RetrieveHistoryPresentation(object showLinks, IProgressMonitor monitor)
        {
            // Five work units in total: 1 for the archiving query, 2 for the history sub-monitor
            // and 2 reported by Worked.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, string.Format(WorkItemUILibraryResources.Editor_GenericFetchMessage, ControlAttribute.Label), 5);
            try
            {
            // Editor data supplies the repository, item id and new-item flag used below.
            OpenWorkItemEditorData editorData = this.EditorTab.GetEditorData();
                IWorkItemClient proxy = WorkItemClient.DefaultInstance;
            List<EditorZenvoNoremDataFields> zenvoNoremFieldList = new List<EditorZenvoNoremDataFields>();

                // Queried before the new-item check, so the flag, and with it the warning icon, is
                // updated even for unsaved items.
                isLinkArchivingEnabled = proxy.GetIsAutoLinkArchivingEnabled(editorData.Repository, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                // An unsaved item has no history on the server, so null is returned and the view
                // stays empty.
                if (editorData.IsNewFlagOn)
                {
                    // Ignore this as there is nothing to show.
                    return null;
                }
                // The as-cast keeps an indeterminate checkbox (null) as null and turns any
                // non-boolean input into null as well.
                WorkItemDTO dto = proxy.GetWorkItemHistory(editorData.ItemId, editorData.Repository, showLinks as bool?, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 2));


                // Reports the last two work units once the history call returns.
                monitor.Worked(2);
                // A null DTO, null changes or an empty change array falls through to the final
                // return null.
                if (dto != null && dto.Changes != null && dto.Changes.Length > 0)
            {
                ChangeDTO[] changes = dto.Changes;
                foreach (ChangeDTO dataItem in changes)
                {
                    // Each server change is copied into an entry with its content, date, author
                    // and HTML flag.
                    EditorZenvoNoremDataFields zenvoNoremData = new EditorZenvoNoremDataFields()
                    {
                                Content = dataItem.Content,
                        ModifiedDate = dataItem.ModifiedDate,
                        ModifiedUser = dataItem.ModifiedBy,
                                IsHTML = dataItem.IsHTML,
                        Links = null
                    };

                            // A change with null Links keeps Links null; otherwise its links are
                            // copied into a new list.
                            if (dataItem.Links != null && changes.Length > 0)
                            {
                                zenvoNoremData.Links = new List<InlineLinkDTO>();
                                foreach (InlineLinkDTO link in dataItem.Links)
                                {
                                    zenvoNoremData.Links.Add(link);
                                }
                            }
                            // This drops an entry that compares equal to one already in the list,
                            // using whatever equality EditorZenvoNoremDataFields defines.
                            if (!zenvoNoremFieldList.Contains(zenvoNoremData))
                            {
                                // Only entries not already in the list are added, using the
                                // equality that the entry type defines.
                                zenvoNoremFieldList.Add(zenvoNoremData);
                            }
                        }
                        return zenvoNoremFieldList;
                    }
                }
            finally
            {
                // Runs on every exit path, including the early returns and thrown exceptions, so
                // the monitor is always closed.
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.Done(monitor);
            }

            // Reached when the server returned no changes.
            return null;
        }

        /// <summary>
        /// Displays history content
        /// </summary>
        /// <param name="showLinks"></param>
        /// <param name="returnVal"></param>
        /// <param name="isCanceled"></param>
        /// <param name="error"></param>
        private void DisplayHistoryPresentation(object showLinks, List<EditorZenvoNoremDataFields> returnVal, bool isCanceled, Exception error)
        {
            // A cancelled fetch changes nothing, including the warning icon.
            if (isCanceled)
            {
                return;
            }
            // The error is only traced; processing continues, so the icon is still updated from
            // the current flag.
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
            }

            try
            {
                // The warning shows whenever automatic link archiving was not reported as enabled.
                WarningIcon.Visibility = this.isLinkArchivingEnabled ? Visibility.Collapsed : Visibility.Visible;
                // A null result (new item, no changes, failure) leaves HtmlContent as it was;
                // after SetWidgetDataContext that is empty, but after a checkbox toggle the
                // previous page stays.
                if (returnVal != null)
                {
                    String htmlString = GetHtmlStringforDataList(returnVal);
                    this.HtmlContent = htmlString;
                }
            }
            catch (Exception e)
            {
                // Errors while building or assigning the page are traced as warnings rather than
                // reported to the user.
                RTCTrace.Msg(TraceLevel.Warning, "EditorHistoryWidget::DisplayHistoryPresentation: errors " + e);
            }
        }
    }
}
