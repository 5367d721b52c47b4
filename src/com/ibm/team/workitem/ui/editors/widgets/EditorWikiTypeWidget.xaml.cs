/*
 * Edits a wiki-text attribute through two views that EditPreviewHyperlinkClick switches between: a
 * text box holding the wiki source (WidgetWikiControl) and an embedded WinForms browser showing
 * HTML rendered by the server (WidgetBrowserControl). When a value is loaded, the source goes into
 * WikiContent, and UpdateHtmlContentForWikiSource hands it to an OperationRunner that asks
 * WorkItemClient for the HTML. The completion callback then stores that HTML in HtmlContent, which
 * raises PropertyChanged for the controls whose DataContext is this widget. SetWidgetDataContext
 * copies the repository session cookies into the WinINet store so the browser's requests carry the
 * session. Typing in the text box dirties the tab, and UpdateSaveDataInEditorTab later writes the
 * text box contents back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Net;
using System.Runtime.InteropServices;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.foundation.ui.util;
using System.Windows.Threading;
using com.ibm.team.workitem.ui.editors.utils;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorWikiTypeWidget.xaml
    /// </summary>
    public partial class EditorWikiTypeWidget : UserControl, System.ComponentModel.INotifyPropertyChanged, IWorkItemEditorWidget
    {
        #region Fields

        /// <summary>
        /// Backing field for HtmlContent; a null value reads back as an empty string.
        /// </summary>
        private string htmlContent;
        /// <summary>
        /// Wiki source of the current value. The loaders set it, and GetHtmlSourceForWikiSource
        /// reads it when the render operation runs, not when the operation is queued.
        /// </summary>
        private string wikiContent;
       

        #endregion

        #region Constructor

        /// <summary>
        /// The widget starts in preview mode: the browser is visible, the text box is collapsed,
        /// the help icon is hidden and the link offers "Edit". The browser's context menu and
        /// keyboard shortcuts are turned off.
        /// </summary>
        public EditorWikiTypeWidget()
        {
            InitializeComponent();

            this.WidgetWikiControl.DataContext = this;
            this.WidgetBrowserControl.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.WidgetBrowserControl.webBrowser.ScriptErrorsSuppressed = false;
            this.WidgetBrowserControl.webBrowser.WebBrowserShortcutsEnabled = false;
            this.WidgetBrowserControl.webBrowser.ScrollBarsEnabled = true;            
            this.WidgetBrowserControl.DataContext = this;
            this.WidgetWikiControl.Visibility = Visibility.Collapsed;
            this.WidgetBrowserControl.Visibility = Visibility.Visible;
            this.helpBtnImage.Visibility = Visibility.Hidden;
            this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Edit;
        }

        #endregion

        #region Properties
        public string HtmlContent
        {
            get
            {
                // The getter never returns null. The setter raises PropertyChanged on every
                // assignment, even when the value is unchanged.
                return this.htmlContent ?? string.Empty;

            }

            set
            {
                this.htmlContent = value;
                this.OnPropertyChanged("HtmlContent");
            }
        }

        public string WikiContent
        {
            get
            {
                return this.wikiContent ?? string.Empty;

            }

            set
            {
                this.wikiContent = value;
                this.OnPropertyChanged("WikiContent");
            }
        }

        /// <summary>
        /// P/Invoke into WinINet's InternetSetCookie. Cookies set here go into the process's
        /// WinINet cookie store, which the WinForms WebBrowser control uses for its requests. The
        /// return value is not checked by its caller.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);                

        #endregion

        #region Methods defined in IWorkItemEditorWidget

        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// The context argument is ignored. EditorTab must already be set and its editor data must
        /// carry a repository, because this chain is evaluated before SetSessionCookies and outside
        /// that method's try block.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            this.SetSessionCookies(this.EditorTab.GetEditorData().Repository.ConnectionInfo.RepositoryURI);
            this.IsValueSet = true;
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            // Handlers are detached first, so text changes made while loading the value do not
            // reach WidgetWikiControl_TextChanged and do not dirty the tab.
            UnSubscribeToEvents();

            //Reset
            this.WikiContent = string.Empty;
            this.HtmlContent = string.Empty;

            // A null context or a non-ContentDTO context leaves both contents empty and leaves
            // IsValueSet at its previous value.
            ContentDTO wikiInline = context as ContentDTO;

            if (wikiInline != null)
            {

                this.WikiContent = wikiInline.Content;
                this.IsValueSet = true;

                // Rendering is asynchronous: HtmlContent stays empty from the reset above until
                // WorkerCompletedSetPreviewView stores the result.
                this.UpdateHtmlContentForWikiSource();

                // IsValueSet ends true only for non-empty source; null or "" content sets it back
                // to false. The render is still started, but it returns null for empty source, so
                // HtmlContent stays empty.
                if (string.IsNullOrEmpty(wikiInline.Content))
                {
                    this.IsValueSet = false;
                }
            }

            // Loading a value always returns the widget to preview mode, even if the user was in
            // the text box.
            this.WidgetWikiControl.Visibility = Visibility.Collapsed;
            this.WidgetBrowserControl.Visibility = Visibility.Visible;
            this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Edit;
            // The help document is rebuilt on each load, because GetWikiHelpTooltip creates a new
            // FlowDocument every time.
            this.WidgetCommentViewer.Document = this.GetWikiHelpTooltip();
            this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            this.helpBtnImage.Visibility = Visibility.Hidden;
            
            //Do this to avoid setting Modified value to TRUE
            this.IsModified = false;
            // Re-attaching the handlers only after IsModified is cleared means later typing is the
            // only thing that marks the widget modified.
            this.SubscribeToEvents();
        }

        /// <summary>
        /// This method follows the same load steps as SetWidgetCurrentValue, except that it ends
        /// with the widget modified and the page dirty. Unlike the TextChanged handler, it does not
        /// check EditorTab for null before using it.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            UnSubscribeToEvents();

            this.WikiContent = string.Empty;
            this.HtmlContent = string.Empty;

            ContentDTO wikiInline = context as ContentDTO;

            if (wikiInline != null)
            {
                this.WikiContent = wikiInline.Content;
                this.IsValueSet = true;

                this.UpdateHtmlContentForWikiSource();

                if (string.IsNullOrEmpty(wikiInline.Content))
                {
                    this.IsValueSet = false;
                }
            }

            this.WidgetWikiControl.Visibility = Visibility.Collapsed;
            this.WidgetBrowserControl.Visibility = Visibility.Visible;
            this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Edit;
            this.WidgetCommentViewer.Document = this.GetWikiHelpTooltip();
            this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            this.helpBtnImage.Visibility = Visibility.Hidden;

            this.IsModified = true;            
            EditorTab.SetPageDirty(new EventArgs());

            this.SubscribeToEvents();

        }
        /// <summary>
        /// The saved value is the text box's current Text, not WikiContent. IsModified is cleared
        /// after the attempt even when UpdateSaveAttributeData throws, so the same edit is not
        /// written again on the next call unless the text changes.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (this.IsModified)
            {
                try
                {
                    string wikiContent = this.WidgetWikiControl.Text;                    
                    this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, wikiContent);
                }
                catch (Exception ex)
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, ex.Message);
                }

                this.IsModified = false;
            }
        }

        public void SubscribeToEvents()
        {
            // Each call adds one more handler, so the set methods call UnSubscribeToEvents first
            // to keep exactly one handler attached.
            this.WidgetWikiControl.TextChanged += new TextChangedEventHandler(WidgetWikiControl_TextChanged);
            this.WidgetBrowserControl.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(webBrowser_Navigating);
        }

        public void UnSubscribeToEvents()
        {
            // Removal works with a fresh delegate because C# delegate equality compares the target
            // object and the method, not the instance.
            this.WidgetWikiControl.TextChanged -= new TextChangedEventHandler(WidgetWikiControl_TextChanged);
            this.WidgetBrowserControl.webBrowser.Navigating -= new System.Windows.Forms.WebBrowserNavigatingEventHandler(webBrowser_Navigating);
        }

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

        public bool HasValidValue
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods defined in IWorkItemEditorWidget

        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }
       

        public void CleanUp()
        {
            this.UnSubscribeToEvents();
            // Handlers are detached before WidgetBrowserControl.Cleanup, so a navigation raised
            // during cleanup no longer reaches webBrowser_Navigating.
            WidgetBrowserControl.Cleanup();
        }

        #endregion

        #region Other Methods

        private void UpdateHtmlContentForWikiSource()
        {
            // The status viewer is bound to the dispatcher of the calling thread. The runner is
            // given the repository as the operation's argument, and WorkerCompletedSetPreviewView
            // receives the result.
            IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, WorkItemUILibraryResources.Editor_Wiki_FetchData);
            OperationRunner <ITeamRepository, Object> runner = new OperationRunner<ITeamRepository, Object>(statusViewer);
            runner.Run(new OperationRunner<ITeamRepository, Object>.RunWithProgress(GetHtmlSourceForWikiSource),
                       this.EditorTab.GetEditorData().Repository, new OperationRunner<ITeamRepository, Object>.RunCompleted(WorkerCompletedSetPreviewView));
        }

        private Object GetHtmlSourceForWikiSource(ITeamRepository argument, IProgressMonitor monitor)
        {
            // The monitor is given 100 units. Non-empty source spends 50 of them through a
            // SubProgressMonitor on the server call and returns its WikiDTO. Empty source just
            // reports 50 and returns null. In both cases Done closes the monitor through the
            // finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_STATUS_LOADING, 100);
            try
            {

                if (!string.IsNullOrEmpty(this.WikiContent))
                {
                    WikiDTO wikiDTO = WorkItemClient.DefaultInstance.GetHtmlSourceForWikiSource(this.WikiContent, argument, new SubProgressMonitor(monitor, 50));
                    return wikiDTO;
                }
                else
                {
                    monitor.Worked(50);
                }
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// A cancelled run changes nothing. A failure shows an error dialog, using the inner
        /// exception's message if there is one and a generic fetch message otherwise, and writes
        /// two warnings to the trace. A null result, as with empty source, leaves HtmlContent
        /// unchanged.
        /// </summary>
        private void WorkerCompletedSetPreviewView(ITeamRepository argument, Object result, bool iscanceled, Exception exception)
        {
            if (iscanceled)
                return;

            if (exception != null)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE, exception.InnerException != null ? exception.InnerException.Message : WorkItemUILibraryResources.Editor_Wiki_FetchData, exception);
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES);
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, exception.Message);
                return;
            }
            else
            {
                try
                {
                    WikiDTO wikiDto = result as WikiDTO;

                    if (wikiDto != null)
                    {
                        // Assigning HtmlContent raises PropertyChanged, which is how the rendered
                        // HTML reaches anything that observes this widget.
                        this.HtmlContent = wikiDto.HtmlText;
                    }
                }
                catch (Exception ex)
                {
                    com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "EditorWikiTypeWidget::WorkerCompletedSetPreviewView: error " + ex);
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event fires only when at least one listener is attached; otherwise the call does
        /// nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// On AuthenticationRequiredException the method reauthenticates silently if the repository
        /// allows it, and otherwise opens a login with a null owner; it then retries exactly once.
        /// A failure on the retry, or any other exception type, goes to the caller, and
        /// SetSessionCookies catches and traces it.
        /// </summary>
        private System.Net.CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
        {


            try
            {
               return WebUIUtils.GetRepositorySessionCookies(repository);

            }
            catch (AuthenticationRequiredException)
            {
            }

            //Only attempt to reauthenticate
            if (repository.CanReauthenticate())
            {
                repository.ReAuthenticate();
            }
            else
            {
                CommonLoginUtils.Login(null, repository);
            }

            //Retry after authentication
            return WebUIUtils.GetRepositorySessionCookies(repository);
        }

        /// <summary>
        /// Returns the managed repository that owns the URL, or null when the platform does not
        /// recognise the URL.
        /// </summary>
        private static ITeamRepository FindRepository(string url)
        {
            ITeamRepository repository;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
            {
                return repository;
            }
            return null;
        }

        /// <summary>
        /// The steps are: find the repository by URL, fetch its session cookies, then store each
        /// unexpired cookie against the repository URI. Any failure along the way is traced and the
        /// browser simply has no session cookies.
        /// </summary>
        private void SetSessionCookies(string url)
        {
            //Set the shared cookie so that they are available in browser
            try
            {
                ITeamRepository repository = FindRepository(url);
                if (repository == null)
                {
                    return;
                }

                CookieCollection cookies = this.GetRepositorySessionCookies(repository);                
                if (cookies != null)
                {
                    foreach (Cookie cookie in cookies)
                    {
                        //RCC object does not have a valid value for Expires
                        if (!cookie.Expired)
                        {
                            // Only name and value are passed, with no expiry attribute, so WinINet
                            // keeps the cookie for the session only; the cookie's own domain and
                            // path are replaced by the repository URI.
                            InternetSetCookie(repository.ConnectionInfo.RepositoryURI, cookie.Name, cookie.Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Exception(e);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Toggle between Wiki and preview mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditPreviewHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Going to edit mode shows the text box and help icon and relabels the link "Preview".
            // Going back to preview mode re-renders from WikiContent, so the text box's text
            // reaches the preview only through WikiContent.
            if (this.WidgetBrowserControl.Visibility.Equals(Visibility.Visible))
            {
                this.WidgetWikiControl.Visibility = Visibility.Visible;
                this.WidgetBrowserControl.Visibility = Visibility.Collapsed;
                this.helpBtnImage.Visibility = Visibility.Visible;
                this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Preview;

                //Focusable will be false after Wiki Editor is full screened via restore down button
                if (this.WidgetWikiControl.Focusable)
                {
                    this.WidgetWikiControl.Focus();
                }
            }
            else
            {
                this.WidgetWikiControl.Visibility = Visibility.Collapsed;
                this.WidgetBrowserControl.Visibility = Visibility.Visible;
                this.helpBtnImage.Visibility = Visibility.Hidden;
                this.EditPreviewHyperlinkButtonText.Text = WorkItemUILibraryResources.Editor_Wiki_Edit;
                this.UpdateHtmlContentForWikiSource();
            }
        }

        private void WidgetWikiControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire before the widget is attached to a tab, and those changes are
            // ignored. After that, every change dirties the tab and sets IsModified, which makes
            // the next UpdateSaveDataInEditorTab write the text.
            if (this.EditorTab == null)
            {
                return;
            }

            EditorTab.SetPageDirty(e);
            this.IsModified = true;
        }

        /// <summary>
        /// Launch only HREF links from inside the browser
        /// </summary>        
        private void webBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            if (e.Url != null)
            {
                // Every navigation whose path is not "blank" is passed to FlowDocumentLinksHandler
                // and cancelled in the control, so links open outside and the preview page stays
                // loaded. For example, "about:blank" has the AbsolutePath "blank" and is allowed
                // to load.
                if (false == e.Url.AbsolutePath.Equals("blank"))
                {
                    FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(this.WidgetBrowserControl, e.Url);
                    //cancel Url Navigation inside control.
                    e.Cancel = true;
                }
            }           
        }

        /// <summary>
        /// Builds a fresh cheat sheet of wiki markup: a bold title paragraph, then one syntax
        /// sample per line in a second paragraph. It is used as the document of
        /// WidgetCommentViewer.
        /// </summary>
        private FlowDocument GetWikiHelpTooltip()
        {
            Paragraph helpTitleParagraph = new Paragraph();
            helpTitleParagraph.FontWeight = FontWeights.Bold;
            helpTitleParagraph.Inlines.Add("Wiki Text Syntax:");
            helpTitleParagraph.Inlines.Add(new LineBreak());
            FlowDocument helpDoc = new FlowDocument(helpTitleParagraph);

            Paragraph helpParagraph = new Paragraph();
            helpParagraph.Inlines.Add("**Bold**");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("//Italics//");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("__Underline__");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("--Strike out--");
            helpParagraph.Inlines.Add(new LineBreak());            
            helpParagraph.Inlines.Add("=Heading 1");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("==Heading 2");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("===Heading 3");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("====Heading 4");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("=====Heading 5");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("======Heading 6");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("*Bullet List 1");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("#Numbered List 1");
            helpParagraph.Inlines.Add(new LineBreak());            
            helpParagraph.Inlines.Add("---- (Horizontal Line)");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("{{Image Reference}}");
            helpParagraph.Inlines.Add(new LineBreak());
            helpParagraph.Inlines.Add("{{{Unformatted}}}");
            
            helpDoc.Blocks.Add(helpParagraph);
            // The fixed 400 by 200 page size keeps the help text in a narrow column. With optimal
            // paragraph layout turned off, each line is laid out on its own.
            helpDoc.PageHeight = 400;
            helpDoc.PageWidth = 200;
            helpDoc.IsOptimalParagraphEnabled = false;
            return helpDoc;
        }
        #endregion
    }
}
