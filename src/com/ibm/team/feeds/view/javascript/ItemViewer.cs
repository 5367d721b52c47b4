/*
 * Renders a channel's filtered news items as an HTML page for a hosted WinForms WebBrowser, and
 * reacts to the callbacks that the page's script sends back. refresh first saves the scroll offset
 * and any open comment text from the current page. It then rebuilds a map from hash-code strings
 * to items, generates the body, head, CSS and JavaScript, and publishes the result through
 * HtmlContent and PropertyChanged. The page reports clicks through window.external using ids that
 * match the CALLBACK_ constants. OnCallBack updates the expanded lists, read state, filter panel
 * and inline comments, and writes changes back into the live page through InvokeScript. Mediator
 * events for the same channel trigger a full refresh, and Dispose detaches every handler the
 * constructor added.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using navigator=System.Windows.Forms;
using media=System.Windows.Media;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.feeds;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.text;
using com.ibm.team.feeds.view.labelprovider;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.events;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using System.Diagnostics;
using System.Drawing;

namespace com.ibm.team.feeds.view.javascript {
	/// <summary>
	/// Each refresh replaces the whole page, so per-view UI state lives in fields here: expanded
	/// items and groups, scroll offset and draft comments. That state is written back into the new
	/// markup on every rebuild.
	/// </summary>
	public class ItemViewer : INotifyPropertyChanged
	{
		#region Fields
		
				
		/// <summary>
		/// The two display modes. The constructor masks its mode argument with MODE_TIMELINE, so
		/// only these two values ever reach fMode.
		/// </summary>
		public static readonly int MODE_SIMPLE = 0;
		public static readonly int MODE_TIMELINE = 1;
		
		/// <summary>
		/// Number of items shown in a history group before the rest are folded behind a show-more
		/// link. The first group (index 0) is never folded.
		/// </summary>
		private static readonly int MAX_ITEMS_PER_HISTORY = 5;
		
		/// <summary>
		/// Ids sent by the page script through Communicate. Each string must match the literal
		/// written in generateJS, because OnCallBack compares them with Equals.
		/// </summary>
		private const string CALLBACK_PAGE_OFFSET		   = "pageYOffset";
		private const string CALLBACK_ITEM_EXPANDED		   = "itemExpanded";
		private const string CALLBACK_ITEM_COLLAPSED	   = "itemCollapsed";
		private const string CALLBACK_GROUP_EXPANDED	   = "groupExpanded";
		private const string CALLBACK_GROUP_COLLAPSED	   = "groupCollapsed";			
		
		private const string CALLBACK_MARK_READ			   = "markRead";
		private const string CALLBACK_MARK_UNREAD		   = "markUnread";
		private const string CALLBACK_MARK_ALL_READ		   = "markAllRead";
		private const string CALLBACK_TOGGLE_READ		   = "toggleRead";
		private const string CALLBACK_TOGGLE_EXPAND_ALL	   = "toggleExpandAll";
		private const string CALLBACK_TOGGLE_SHOW_HIDE_FILTERS = "toggleShowHideFilters";

		/// <summary>
		/// The value of CALLBACK_DISCARD_COMMENT is the id that the script function discardComment
		/// sends. It is not the name of a script function.
		/// </summary>
		private const string CALLBACK_SHOW_COMMENT_BLOCK	= "showCommentBlock";
		private const string CALLBACK_DISCARD_COMMENT		= "hideCommentBlock";
		private const string CALLBACK_SAVE_COMMENT			= "saveComment";
		
		/// <summary>
		/// Sent by internalLinkClicked for page links that had neither an onclick handler nor a
		/// javascript href.
		/// </summary>
		private const string CALLBACK_NON_NEWS_ITEM		   = "openNonNewsItem";

		
		private bool fShowMarkAllReadAction;
		private Channel fChannel;
		/// <summary>
		/// Passed on as the Parent of InlineCommentEventArgs when a comment is saved.
		/// </summary>
		private WebBrowserControl fParent;
		/// <summary>
		/// Browser taken from the parent control. Every InvokeScript call and the scroll-restore
		/// handlers go through it.
		/// </summary>
		private WebBrowser fBrowser;
		/// <summary>
		/// Owning view page. It is used to show or hide the filter panel and to reapply filtering
		/// after read-state changes.
		/// </summary>
		private com.ibm.team.feeds.view.NewsItemsViewPage fControl;
		
		/// <summary>
		/// Resource URLs for the page's images. They are built once in the constructor and embedded
		/// both in markup and in the generated script.
		/// </summary>
		private string fCollapseImgUrl, fExpandImgUrl, fSpacerImgUrl, fMarkReadImgUrl, fMarkUnreadImgUrl, fAddCommentImgUrl, fBlankImgUrl;
		private Color fTitleRGB;
		private Color fOutlineRGB;
		private Color fGradientRGB;
		
		/// <summary>
		/// When true, every item renders expanded and the meta link offers collapse-all. expandAll
		/// sets it and collapseAll clears it.
		/// </summary>
		private bool fShowFullContent = false;
		
	
		private int fMode = MODE_TIMELINE;
		
		/// <summary>
		/// Decides which filter-toggle text renderMetaBox writes (HideFilterPanel when true).
		/// ToggleShowHideFilters passes its new value to ShowFiltersPanel.
		/// </summary>
		private bool fHideFilters = true;
		
		/// <summary>
		/// Maps the decimal string of a NewsItemWrapper's hash code to that wrapper. The same
		/// string is the element id stem in the page, so a callback that carries an id resolves
		/// back to its item here. The map is cleared and rebuilt on every refresh.
		/// </summary>
		private Dictionary<string, Object /*NewsItemWrapper*/> fIdToItemMap 
			= new Dictionary<string, Object>();
		/// <summary>
		/// Ids of items the user expanded. They are kept across refreshes so renderItem can render
		/// those items open again.
		/// </summary>
		private List<string> fExpandedItems = new List<string>();
		/// <summary>
		/// Group container ids, such as "2showMoreContainer", whose hidden items the user has
		/// revealed.
		/// </summary>
		private List<string> fExpandedGroups = new List<string>();
		/// <summary>
		/// Keys are item ids whose comment block is open. Values are the draft text that
		/// PrepareRefresh captured from the page, so the text survives a rebuild.
		/// </summary>
		private Dictionary<string, string> fSavedComments = new Dictionary<string, string>();
		
		private IItemViewerLabelProvider fLabelProvider;
		
		/// <summary>
		/// Shared mediator whose refresh and all-read events drive refresh for this viewer's
		/// channel.
		/// </summary>
		private FeedsEventMediator mediator = FeedsEventMediator.DefaultInstance;
		
		/// <summary>
		/// Vertical scroll offset to reapply after a new page loads. It is filled by PrepareRefresh
		/// or by the pageYOffset callback.
		/// </summary>
		private int fScrollposY;
		/// <summary>
		/// Count of all aggregated items in the channel. The meta box shows it against the filtered
		/// count.
		/// </summary>
		private int fTotalItems;
		
		#endregion
		#region Properties
		
		private string htmlContent;
		/// <summary>
		/// Last loaded DOM, captured in OnWebBrowserDocumentCompleted. PrepareRefresh reads the
		/// scroll offset and comment text from it before the page is replaced.
		/// </summary>
		private HtmlDocument document;
		/// <summary>
		/// Set by Navigated and cleared once DocumentCompleted has restored the scroll offset. This
		/// way ProgressChanged reapplies the offset only while a load is under way.
		/// </summary>
		private bool isRefresh;
		
		/// <summary>
		/// The generated page. The getter never returns null, and setting it raises
		/// PropertyChanged, which is how listeners learn that a new page is ready.
		/// </summary>
		public string HtmlContent {
			get { return htmlContent == null ? string.Empty : htmlContent; }
			set { htmlContent = value; OnPropertyChanged("HtmlContent"); }
		}

		#endregion
		#region Methods

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="channel">A channel which provides the items to be rendered</param>
		/// <param name="mode">How to display the items</param>
		/// <param name="webcontrol">The parent control</param>
		/// <param name="control">The parent view</param>
		public ItemViewer(Channel channel, int mode, WebBrowserControl webcontrol, com.ibm.team.feeds.view.NewsItemsViewPage control){
			this.fChannel = channel;
			// The bitwise AND keeps only the lowest bit. A mode of 1 or 3 gives MODE_TIMELINE, and
			// a mode of 0 or 2 gives MODE_SIMPLE.
			this.fMode = mode & MODE_TIMELINE;
			this.fParent = webcontrol;
			if (webcontrol.webBrowser != null) {
				this.fBrowser = webcontrol.webBrowser;
			}
			this.fControl = control;
			// Each image is looked up in the image pool and turned into a URL the page can load.
			// The file name is passed again to CreateResourceURL.
			Uri collapse = FeedImagePool.GetImageUri("collapse.gif");
			Uri expand = FeedImagePool.GetImageUri("expand.gif");
			Uri spacer = FeedImagePool.GetImageUri("spacer.gif");
			Uri markread = FeedImagePool.GetImageUri("feeditem_read.gif");
			Uri markunread = FeedImagePool.GetImageUri("feeditem_unread.gif");
			Uri addcomment = FeedImagePool.GetImageUri("edititem.gif");
			Uri blank = FeedImagePool.GetImageUri("blank.gif");
			fCollapseImgUrl = FeedsUtils.CreateResourceURL(collapse, "collapse.gif");
			fExpandImgUrl = FeedsUtils.CreateResourceURL(expand, "expand.gif");
			fSpacerImgUrl = FeedsUtils.CreateResourceURL(spacer, "spacer.gif");
			fMarkReadImgUrl = FeedsUtils.CreateResourceURL(markread, "feeditem_read.gif");
			fMarkUnreadImgUrl = FeedsUtils.CreateResourceURL(markunread, "feeditem_unread.gif");
			fAddCommentImgUrl = FeedsUtils.CreateResourceURL(addcomment, "edititem.gif");
			fBlankImgUrl = FeedsUtils.CreateResourceURL(blank, "blank.gif");
			
			fTitleRGB = FeedsConstants.TITLE_COLOR;
			fOutlineRGB = FeedsConstants.OUTLINE_COLOR;
			fGradientRGB = FeedsConstants.GRADIENT_COLOR;
			
			// These stay subscribed for the viewer's lifetime and Dispose removes them.
			// Unsubscribing with a new delegate instance works because delegates compare equal by
			// target and method.
			mediator.RefreshFeedsView += new System.EventHandler<FeedsEventArgs>(OnRefreshFeedsView);
			mediator.AllNewsReadStateChanged += new System.EventHandler<NewsEventArgs>(OnMarkAllRead);
			
			
			// The three browser handlers work together to restore fScrollposY whenever a
			// regenerated page finishes loading.
			fBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(OnWebBrowserDocumentCompleted);
			fBrowser.ProgressChanged += new WebBrowserProgressChangedEventHandler(OnWebBrowserProgressChanged);
			fBrowser.Navigated += new WebBrowserNavigatedEventHandler(OnWebBrowserNavigated);
			isRefresh = false;
		}
		
		void OnWebBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			// Marks that a new page is loading, so the next ProgressChanged with CurrentProgress
			// of -1 applies the saved scroll offset.
			isRefresh = true;
		}
		
		void OnWebBrowserProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
		{
			// Acts only when CurrentProgress is -1 and a navigation is pending. An exception from
			// a DOM that is not ready is traced and ignored.
			if (e.CurrentProgress == -1){
				if (document != null && isRefresh){
					try {
						document.Body.ScrollTop = fScrollposY;
					} catch (Exception exp) {
						RTCTrace.Msg(TraceLevel.Warning, "OnWebBrowserProgressChanged: Failed to auto-set Vertical scroll position on feeds view: " + exp);
					}
				}
			}
		}
		
		void OnWebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			try {
				if (sender is WebBrowser){
					// Caches the new DOM for the next PrepareRefresh and applies the saved offset.
					// Clearing isRefresh stops ProgressChanged from applying the offset again.
					document = ((WebBrowser)sender).Document;
					if (document != null) {
						document.Body.ScrollTop = fScrollposY;
						isRefresh = false;
					}
				}
			} catch (Exception exp) {
				RTCTrace.Msg(TraceLevel.Warning, "OnWebBrowserDocumentCompleted: Failed to auto-set Vertical scroll position on feeds view: " + exp);
			}
		}
		
		/// <summary>
		/// Need to call when the view is going to be disposed
		/// </summary>
		public void Dispose() {
			// Removes the handlers added in the constructor so the shared mediator no longer holds
			// this viewer. Browser handlers are removed only while the browser has not been
			// disposed.
			this.mediator.RefreshFeedsView -= new System.EventHandler<FeedsEventArgs>(OnRefreshFeedsView);
			this.mediator.AllNewsReadStateChanged -= new System.EventHandler<NewsEventArgs>(OnMarkAllRead);
			if (fBrowser != null && !fBrowser.IsDisposed){
				fBrowser.ProgressChanged -= new WebBrowserProgressChangedEventHandler(OnWebBrowserProgressChanged);
				fBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(OnWebBrowserDocumentCompleted);
				fBrowser.Navigated -= new WebBrowserNavigatedEventHandler(OnWebBrowserNavigated);
			}
			// With a null channel, later refresh calls and mediator events return without doing
			// any work.
			fChannel = null;
			HtmlContent = string.Empty;
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The explicit interface event forwards to the public event, so subscribers through either
		/// path share one handler list.
		/// </summary>
		event System.ComponentModel.PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { 
			add { PropertyChanged += value; } 
			remove { PropertyChanged -= value; }
		}
		
		protected void OnPropertyChanged(string propertyName)
		{ 
			if (PropertyChanged != null) 
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); 
		}

		/// <summary>
		/// Sets the label provider, which is responsible for converting items
		/// into displayable labels
		/// </summary>
		public void setLabelProvider(IItemViewerLabelProvider provider) {
			// Set this before refresh or update, because both call UpdateLabel on the provider
			// without a null check.
			this.fLabelProvider = provider;
		}


		/// <summary>
		/// Captures state from the current page that a rebuild would otherwise lose: the scroll
		/// offset, and the text typed into each textarea whose id is still in fSavedComments.
		/// </summary>
		private void PrepareRefresh() {
			//Record the current vertical scroll position first
			try {
				if (document != null){
					fScrollposY = document.Body.ScrollTop;
				}
			} catch (Exception exp) {
				RTCTrace.Msg(TraceLevel.Warning, "refresh(): Failed to get Vertical scroll position on feeds view: " + exp);
			}
			
			if (document != null){
				// The keys are copied first because the loop assigns into the dictionary, and that
				// would invalidate an enumeration over its Keys collection.
				lock (fSavedComments) {
					string[] keys = new string[fSavedComments.Count];
					fSavedComments.Keys.CopyTo(keys, 0);
					foreach (string key in keys){
						try {
							// A textarea id is the item id plus "commenttextarea", as renderItem
							// writes it. If the element is missing, an empty string is stored, so
							// the block still reopens after the refresh.
							string cid = key + "commenttextarea";
							HtmlElement el = document.GetElementById(cid);
							string commentText = null;
							if (el != null) {
								commentText = el.InnerText;
							}
							fSavedComments[key] = (commentText != null ? commentText : string.Empty);
						} catch (Exception exp) {
							RTCTrace.Msg(TraceLevel.Error, "Failed to extract inline comment: " + exp);
						}
					}
				}
			}
		}

		/// <summary>
		/// Refreshes the table with the latest values in the channel
		/// </summary>
		public void refresh() {
			
			// There is nothing to render after Dispose, and a disposed browser cannot host a page.
			if (fChannel == null) {
				return;
			}
			
			if (fBrowser.IsDisposed){
				return;
			}
			
			//Prepare for refreshing, by saving some vital info
			PrepareRefresh();
			
			// The filtered bins decide what is drawn. fTotalItems counts every aggregated element,
			// for the "N of M" text in the meta box.
			NewsitemAggregationBin[] filteredItems = fChannel.FilteredItems.ToArray();
			
			fTotalItems = fChannel.AggregatedNewsItems.GetAllElements().Length;
			
			//Refresh ID to news item mapping
			fIdToItemMap.Clear();
			// Only each bin's most recent wrapper is mapped, and the map must be complete before
			// generateBody, which reads its Count and looks items up. Add throws on a duplicate
			// hash-code key. That error is traced, and the item is left out of the map, so its
			// read toggle and callbacks do not resolve.
			foreach (NewsitemAggregationBin tmp in filteredItems){
				NewsItemWrapper nItem = tmp.GetMostRecent();
				try {
					if (nItem != null)
						fIdToItemMap.Add(System.Convert.ToString(nItem.GetHashCode()), nItem);
				} catch(Exception exp) {
					RTCTrace.Msg(TraceLevel.Error, "########## Itemviewer: Refresh(): News item could not be added to fIdToItemMap" + exp + "#########");
					if (nItem != null) {
						RTCTrace.Msg(TraceLevel.Error, "########## " + nItem.GetHashCode() + ":" + nItem.Handle.getTitle() + " #########");
					} else {
						RTCTrace.Msg(TraceLevel.Error, "######### Itemviewer: Refresh(): News element is null");
					}
				}
			}

			// The body is generated before the head because labels register extra head entries in
			// the head dictionary while rendering. getHeadDefinitions then writes all of them into
			// the page head.
			HistoryBin bin = new HistoryBin(filteredItems);
			Dictionary<string, string> head = new Dictionary<string, string>();
			StringBuilder body = new StringBuilder();
			generateBody(body, bin.GetHistoryItems(), head);

			StringBuilder page = new StringBuilder();
			 
			page.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n");
			// Mark-of-the-Web comment, which makes Internet Explorer-based hosts treat the
			// generated page as internet-zone content.
			page.Append("<!-- saved from url=(0014)about:internet -->\n");
			page.Append("<html>\n<head>\n");
			page.Append("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">\n");
			HTMLGenerator.getHeadDefinitions(page, head);
			generateCSS(page);
			generateJS(page);
			// When no items are mapped, the body's scrollbar is hidden.
			string overflow = (this.fIdToItemMap.Count == 0) ? "style=\"overflow: hidden; \"" : "";
			// attachOnclickEvent runs on load, so plain links inside item content are routed back
			// to the host through Communicate.
			page.Append("</head>\n<body onLoad=\"javascript:attachOnclickEvent()\" ").Append(overflow).Append(">\n");
			page.Append(body.ToString());
			page.Append("</body>\n</html>\n");
			
			// Publishing the page raises PropertyChanged. Scroll restoration happens later, in the
			// browser event handlers.
			this.HtmlContent = page.ToString();
		}

		/// <summary>
		/// item holds HistoryItem objects. The index i is the group index: it selects the date
		/// format in renderItem and is the prefix of the group's show-more element ids.
		/// </summary>
		private void generateBody(StringBuilder body, object[] item, Dictionary<string, string> head) {
			
			renderMetaBox(body);
			
			for (int i = 0; i < item.Length; i++) {
				HistoryItem histItem = (HistoryItem) item[i];

				// An empty group produces neither a date box nor rows.
				if (histItem.GetItemCount() == 0 )
					continue;
				
				if (this.fMode == MODE_TIMELINE) {
					renderTimelineDateBox(body, histItem);
				}
				
				object[] children = GetSortedElements(histItem.GetItems());
				
				for (int n = 0; n < children.Length; n++) {
					object nextItem = children[n];
					// Each label writes into head, so head collects definitions from every
					// rendered item.
					ItemViewerLabel label = new ItemViewerLabel(head);
					this.fLabelProvider.UpdateLabel(label, nextItem);
					int nID;
					NewsItemWrapper nextNewsItem = null;
					// The row id comes from the bin's most recent wrapper, so it matches the
					// fIdToItemMap key. Otherwise the object's own hash code is used, and that id
					// has no map entry.
					if (nextItem is NewsitemAggregationBin) {
						nextNewsItem = ((NewsitemAggregationBin) nextItem).GetMostRecent();
						if (nextNewsItem != null) {
							nID = nextNewsItem.GetHashCode();
						} else {
							nID = nextItem.GetHashCode();
						}
					} else {
						nID = nextItem.GetHashCode();
					}
					// Whether the user had revealed this group's extra items before the refresh.
					bool visible = fExpandedGroups.Contains(i + "showMoreContainer");
					// Folding applies in timeline mode to every group except the first. Just
					// before the sixth item (n == 5), a show-more link is written, visible only
					// while the group is folded. A container div then opens whose display follows
					// the saved state, and items 5 and later go inside it.
					if (i != 0 && n == MAX_ITEMS_PER_HISTORY && fMode == MODE_TIMELINE) {
						renderShowMore(body, n, i, !visible);
						body.Append("<div id=\"" + i + "showMoreContainer\" style=\"display:" + (visible ? "block" : "none") + ";\">");
					}
					// Rows alternate between white and light gray by their position within the
					// group.
					body.Append("<div id=\"" + nID + "itemContainer\" style=\"margin-left: 5px; background-color: " + (n % 2 == 0 ? "white" : "rgb(245,245,245)") + ";\" class=\"item\">\n");
					body.Append("<table class=\"item\">\n");
					body.Append("<tr>\n");
					body.Append("<td class=\"item\">\n");
					renderItem(body, i, nID, label, nextNewsItem);
					body.Append("</td>\n");
					body.Append("</tr>\n");
					body.Append("</table>\n");
					body.Append("</div>\n");
					// After the last item of a group with more than five items, the reduce link is
					// written inside the container and the container is closed. For 8 items the
					// output is: rows 0 to 4, the show-more link, then a container holding rows 5
					// to 7 and the reduce link.
					if (i != 0 && ((n + 1) == children.Length && n >= MAX_ITEMS_PER_HISTORY && fMode == MODE_TIMELINE)) {
						renderHideMore(body, n + 1, i, visible);
						body.Append("</div>");
					}
				}
				if (this.fMode == MODE_TIMELINE) {
					body.Append("<br/>\n");
				}
			}
		}
		
		/// <summary>
		/// Generates the css for the refresh, adding it to the StringBuilder
		/// </summary>
		/// <param name="buf">The StringBuilder to which to add the CSS</param>
		private void generateCSS(StringBuilder buf) {
			// Colors come from the constructor's title, outline and gradient fields. Fonts follow
			// the default FontData, with timeline titles three units taller and bold.
			buf.Append("<style type=\"text/css\">\n");
			FontData fd = FontData.GetDefaultFont();
			buf.Append("a { color: gray; text-decoration: none; }\n");
			buf.Append("a:hover { text-decoration: underline; }\n");
			buf.Append("a:link { color: gray; text-decoration: none; }\n");
			buf.Append("a:visited { color: gray; text-decoration: none; }\n");
			buf.Append("a:visited:hover { color: gray; text-decoration: underline; }\n");
			buf.Append("div.showAll a { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; }");
			buf.Append("div.showAll a:hover { text-decoration: underline; }\n");
			buf.Append("div.showAll a:link { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; text-decoration: none; }\n");
			buf.Append("div.showAll a:visited { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; text-decoration: none; }\n");
			buf.Append("div.showAll a:visited:hover { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; text-decoration: underline; }\n");
			buf.Append("table { border-color: rgb(200,200,200); }\n");
			buf.Append("td { border-color: rgb(200,200,200); } \n");
			buf.Append("th { border-color: rgb(200,200,200); } \n");
			buf.Append("tr { border-color: rgb(200,200,200); } \n");
			buf.Append("table.timelineBox { padding: 0; margin: 0; }\n");
			buf.Append("td.timelineBox { padding: 0; margin: 0; } \n");
			buf.Append("th.timelineBox { padding: 0; margin: 0; } \n");
			buf.Append("tr.timelineBox { padding: 0; margin: 0; } \n");
			buf.Append("div.timelineBox { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; padding-left: 5px; padding-top: 2px; padding-bottom: 3px; ");
			buf.Append(MarkupUtil.getFont(fd.FontName, (fd.Height + 3), System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold));
			buf.Append(" } \n");
			buf.Append("div.timelineBoxSubTitle { color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; padding-top: 2px; padding-bottom: 3px; ");
			buf.Append(MarkupUtil.getFont(fd.FontName, fd.Height, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal));
			buf.Append(" } \n");
			buf.Append("div.timelineBoxSeparator1 { margin-left: 5px; width: 100%; height: 1px; background-color: " + MarkupUtil.toCSS(this.fOutlineRGB) + "; }\n");
			buf.Append("div.timelineBoxSeparator2 { margin-left: 5px; width: 100%; height: 1px; background-color: " + MarkupUtil.toCSS(this.fGradientRGB) + "; }\n");
			buf.Append("table.item { width: 98%; }\n");
			buf.Append("div.header { padding-top: 2px; padding-bottom: 2px; } ");
			buf.Append("div.showAll { padding-top: 2px; padding-bottom: 2px; ");
			buf.Append(MarkupUtil.getFont(fd.FontName, fd.Height));
			buf.Append(" font-weight:bold;  }\n");
			buf.Append("div.content { margin-left: 10px; padding: 10px; }\n");
			buf.Append("span.date { color: gray; }\n");
			
			buf.Append("div.filteredVsTotalBox { text-align: right; color: " + MarkupUtil.toCSS(this.fTitleRGB) + "; padding: 0; margin: 0; ");
			buf.Append(MarkupUtil.getFont(fd.FontName, fd.Height));
			buf.Append(" }\n");
			
			// del and ins elements get red and green backgrounds, so content that uses them shows
			// removed and inserted text.
			buf.Append("del {\n");
			buf.Append("  background-color: rgb(255,229,229);\n");
			buf.Append("}\n");
			buf.Append("ins {\n");
			buf.Append("  background-color: rgb(229,242,229);\n");
			buf.Append("}\n");
			buf.Append("input.commentButton { color:#050; font-family: Tahoma; font-size: 8pt; background-color: #fed; text-align: center;}");
			buf.Append("</style>\n");
		}
		
		
		/// <summary>
		/// Generates the javascript for the refresh, adding it to the StringBuilder
		/// </summary>
		/// <param name="buf">The StringBuilder to which to add the javascript</param>
		private void generateJS(StringBuilder buf) {
			
			buf.Append("<script type=\"text/javascript\">\n");
			
			// communication between javascript and c#
			buf.Append("function Communicate(id, value) {\n\t");
			// All script-to-host traffic passes through window.external, the browser's scripting
			// object. The id argument is one of the CALLBACK_ strings that OnCallBack dispatches
			// on.
			buf.Append("window.external.CommunicateToCHash(id, value);\n");
			buf.Append(" }\n");
			
			// the javascript on the html page
			buf.Append("function toggleVisibility(nodeName) {\r\n");
			// Flips the content div whose id is the item id and swaps its icon (item id plus
			// 'img'). It then reports the new state so fExpandedItems stays in step.
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  var img  = document.getElementById(nodeName + 'img');\r\n");
			buf.Append("  if (node.style.display == 'none') {\r\n");
			buf.Append("    node.style.display = 'block';\r\n");
			buf.Append("    img.src ='" + this.fCollapseImgUrl + "';\r\n");
			buf.Append("    Communicate('itemExpanded', nodeName);");
			buf.Append("  } else {\r\n");
			buf.Append("    node.style.display = 'none';\r\n");
			buf.Append("    img.src ='" + this.fExpandImgUrl + "';\r\n");
			buf.Append("    Communicate('itemCollapsed', nodeName);  ");
			buf.Append("  }\r\n");
			buf.Append("}\n");
			buf.Append("function hideNode(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.style.display = 'none';\r\n");
			buf.Append("}\n");
		
			// markRead, markUnread, toggleRead and markAllRead only send the callback. The host
			// does the work and updates the page through update and InvokeScript.
			buf.Append("function markRead(id) {\r\n");
			buf.Append("  Communicate('markRead', id);");
			buf.Append("}\n");
			
			buf.Append("function markUnread(id) {\r\n");
			buf.Append("  Communicate('markUnread', id);");
			buf.Append("}\n");
		
			buf.Append("function toggleRead(id) {\r\n");
			buf.Append("  Communicate('toggleRead', id);");
			buf.Append("}\n");
			
			buf.Append("function markAllRead() {\r\n");
			buf.Append("  Communicate('markAllRead', ' ');");
			buf.Append("}\n");

			buf.Append("function toggleExpandAll() {\r\n");
			buf.Append("  var node = document.getElementById('toggleExpandAll');\r\n");
			// The link's current text is the state: it decides which text replaces it. The
			// resource strings embedded here must therefore match those written by renderMetaBox.
			buf.Append("  if (node.innerHTML == '" + com.ibm.team.feeds.resources.FeedsResources.ItemViewer_COLLAPSE_ALL + "') {\r\n");
			buf.Append("    node.innerHTML = '" + com.ibm.team.feeds.resources.FeedsResources.ItemViewer_EXPAND_ALL + "';\r\n");
			buf.Append("  } else {\r\n");
			buf.Append("    node.innerHTML = '" + com.ibm.team.feeds.resources.FeedsResources.ItemViewer_COLLAPSE_ALL + "';\r\n");
			buf.Append("  }\r\n");	
			buf.Append("  Communicate('toggleExpandAll', ' ');");
			buf.Append("}\n");
			
			buf.Append("function toggleShowHideFilters() {\r\n");
			buf.Append("  var node = document.getElementById('toggleShowHideFilters');\r\n");
			// Same text-as-state toggle as toggleExpandAll, using the filter-panel resource
			// strings.
			buf.Append("  if (node.innerHTML == '" + com.ibm.team.feeds.resources.FeedsResources.HideFilterPanel + "') {\r\n");
			buf.Append("    node.innerHTML = '" + com.ibm.team.feeds.resources.FeedsResources.ShowFilterPanel + "';\r\n");
			buf.Append("  } else {\r\n");
			buf.Append("    node.innerHTML = '" + com.ibm.team.feeds.resources.FeedsResources.HideFilterPanel + "';\r\n");
			buf.Append("  }\r\n");	
			buf.Append("  Communicate('toggleShowHideFilters', ' ');");
			buf.Append("}\n");
			
			// toggle the display of showmore/hidemore
			buf.Append("function toggleVisibilityShowMore(nodeName1, nodeName2, nodeName3) {\r\n");
			// Toggles one group's show link, reduce link and container together. Only the
			// container's new state is reported, as groupExpanded or groupCollapsed.
			buf.Append("  var node1 = document.getElementById(nodeName1);\r\n");
			buf.Append("  var node2 = document.getElementById(nodeName2);\r\n");
			buf.Append("  var node3 = document.getElementById(nodeName3);\r\n");
			buf.Append("  if (node1.style.display == 'none') {\r\n");
			buf.Append("    node1.style.display = 'block';\r\n");
			buf.Append("  } else {\r\n");
			buf.Append("    node1.style.display = 'none';\r\n");
			buf.Append("  }\r\n");
			buf.Append("  if (node2.style.display == 'none') {\r\n");
			buf.Append("    node2.style.display = 'block';\r\n");
			buf.Append("  } else {\r\n");
			buf.Append("    node2.style.display = 'none';\r\n");
			buf.Append("  }\r\n");
			buf.Append("  if (node3.style.display == 'none') {\r\n");
			buf.Append("    node3.style.display = 'block';\r\n");
			buf.Append("    Communicate('groupExpanded', nodeName3);");
			buf.Append("  } else {\r\n");
			buf.Append("    node3.style.display = 'none';\r\n");
			buf.Append("    Communicate('groupCollapsed', nodeName3);");
			buf.Append("  }\r\n");
			buf.Append("}");
			
			// collapse and expand are the per-item functions that collapseAll and expandAll
			// invoke. They also report each change so fExpandedItems follows.
			buf.Append("function collapse(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  var img = document.getElementById(nodeName + 'img');\r\n");
			buf.Append("  node.style.display = 'none';\r\n");
			buf.Append("  img.src ='" + this.fExpandImgUrl + "';\r\n");
			buf.Append(" Communicate('itemCollapsed', nodeName);");
			buf.Append("}\n");
			
			buf.Append("function expand(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  var img = document.getElementById(nodeName + 'img');\r\n");
			buf.Append("  node.style.display = 'block';\r\n");
			buf.Append("  img.src ='" + this.fCollapseImgUrl + "';\r\n");
			buf.Append(" Communicate('itemExpanded', nodeName);");
			buf.Append("}\n");

			// Called from update to restyle a title link whose id is 'link' plus the item id.
			buf.Append("function updateLinkReadState(nodeName, font) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.style.fontWeight= font;\r\n");
			buf.Append("}\n");
			
			// Called from update to swap the read-state icon, whose id is 'itemimg' plus the item
			// id.
			buf.Append("function updateImageReadState(nodeName, url) {\r\n");
			buf.Append("  var img = document.getElementById(nodeName);\r\n");
			buf.Append("  img.src= url;\r\n");
			buf.Append("}\n");
			
			buf.Append("function updateLinkHref(nodeName, href) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.href= href;\r\n");
			buf.Append("}\n");
			
			
			// Methods related to vertical scollbar position auto-restore
			buf.Append("function savePageYOffset() { Communicate('pageYOffset', document.body.scrollTop); }\n");
			buf.Append("function scrollToYOffset(scrollPosition) {\r\n");
			buf.Append("  document.body.scrollTop=scrollPosition;\r\n");
			buf.Append("}\n");
			
			// saveComment and discardComment hide the comment block and report its id (item id
			// plus 'comment'). showCommentBlock reveals the block and reports the same id.
			buf.Append("function saveComment(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.style.display = 'none';\r\n");
			buf.Append(" Communicate('saveComment', nodeName);");
			buf.Append("}\n");
			
			buf.Append("function discardComment(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.style.display = 'none';\r\n");
			buf.Append(" Communicate('hideCommentBlock', nodeName);");
			buf.Append("}\n");
			
			buf.Append("function showCommentBlock(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  node.style.display = 'block';\r\n");
			buf.Append(" Communicate('showCommentBlock', nodeName);");
			buf.Append("}\n");
			
			// Called from SaveComment through InvokeScript. The textarea's value it returns
			// becomes the saved comment text.
			buf.Append("function extractComment(nodeName) {\r\n");
			buf.Append("  var node = document.getElementById(nodeName);\r\n");
			buf.Append("  var comment = node.value;\r\n");
			buf.Append("  return comment;\r\n");
			buf.Append("}\n");
						
			// Sends the clicked href to the host and returns false, so the browser itself does not
			// navigate.
			buf.Append("function internalLinkClicked() {\r\n");
			buf.Append("  var link = event.srcElement.href;\r\n");
			buf.Append("  Communicate('openNonNewsItem', link);\r\n");
			buf.Append("return false; }\n");
			
			// JScript syntax that binds this function as the document's keydown handler.
			// Cancelling the key the comment below names keeps the page from reloading, which
			// would lose state held only in the page.
			buf.Append("function document.onkeydown(){\r\n");
			// Suppressing refresh
			buf.Append("  if (event.keyCode == 116){\r\n");
			buf.Append("    event.keyCode = 0;\r\n");
			buf.Append("    if (event.stopPropagation)\r\n");
			buf.Append("      event.stopPropagation();\r\n");
			buf.Append("    else\r\n");
			buf.Append("      event.cancelBubble = true;\r\n");
			buf.Append("  return false; }\r\n");
			buf.Append("}\n");
						
			buf.Append("function attachOnclickEvent() {\r\n");
			// Every link without an onclick and without "javascript" in its href gets
			// internalLinkClicked. The viewer's own links all carry an onclick or a javascript
			// href, so this catches links that come from item content.
			buf.Append("  var numlinks = document.links.length - 1;\r\n");
			buf.Append("  for(var i = 0; i <= numlinks; i++){\r\n");
			buf.Append("    if (!document.links[i].onclick){\r\n");
			buf.Append("      if (document.links[i].href.indexOf(\"javascript\") < 0){\r\n");
			buf.Append("        document.links[i].attachEvent(\"onclick\", internalLinkClicked);\r\n");
			buf.Append("      }\n");
			buf.Append("    }\n");
			buf.Append("  }\n");
			buf.Append("}\n");
			
			buf.Append("\n</script>\n");
		}
		
		
		/// <summary>
		/// Shows the mapped (filtered) count against fTotalItems, then links for
		/// expand/collapse-all and show/hide filters whose text reflects the current flags. The ids
		/// toggleExpandAll and toggleShowHideFilters are what the matching script functions look
		/// up.
		/// </summary>
		private void renderMetaBox(StringBuilder body) {
			body.Append("<div class=\"filteredVsTotalBox\" style=\"padding: 10; margin: 0;\" >");
			body.Append(string.Format(com.ibm.team.feeds.resources.FeedsResources.ItemViewer_SHOWING_N_OF_N_ITEMS, fIdToItemMap.Count, fTotalItems));
			if (fShowFullContent) {
				string text = com.ibm.team.feeds.resources.FeedsResources.ItemViewer_COLLAPSE_ALL;
				body.Append(" | <a id=\"toggleExpandAll\" style=\"text-decoration: underline; color: " + MarkupUtil.toCSS(this.fTitleRGB) + ";\" " +
				            "onclick=\"toggleExpandAll(); return false;\" href=\"" + "" + "\">" + text + "</a>");
			} else {
				string text = com.ibm.team.feeds.resources.FeedsResources.ItemViewer_EXPAND_ALL;
				body.Append(" | <a id=\"toggleExpandAll\" style=\"text-decoration: underline; color: " + MarkupUtil.toCSS(this.fTitleRGB) + ";\" " +
				            "onclick=\"toggleExpandAll(); return false;\" href=\"" + "" + "\">" + text + "</a>");
			}
			if (fHideFilters) {
				string text = com.ibm.team.feeds.resources.FeedsResources.HideFilterPanel;
				body.Append(" | <a id=\"toggleShowHideFilters\" style=\"text-decoration: underline; color: " + MarkupUtil.toCSS(this.fTitleRGB) + ";\" " +
				            "onclick=\"toggleShowHideFilters(); return false;\" href=\"" + "" + "\">" + text + "</a>");
			} else {
				string text = com.ibm.team.feeds.resources.FeedsResources.ShowFilterPanel;
				body.Append(" | <a id=\"toggleShowHideFilters\" style=\"text-decoration: underline; color: " + MarkupUtil.toCSS(this.fTitleRGB) + ";\" " +
				            "onclick=\"toggleShowHideFilters(); return false;\" href=\"" + "" + "\">" + text + "</a>");
			}
			if (fShowMarkAllReadAction) {
				string text = com.ibm.team.feeds.resources.FeedsResources.ItemViewer_MARK_NEWS_AS_READ;
				body.Append(" | <a style=\"text-decoration: underline; color: " + MarkupUtil.toCSS(this.fTitleRGB) + ";\" " +
				            "onclick=\"markAllRead(); return false;\" href=\"" + "" + "\">" + text + "</a>");
			}
			body.Append("</div>");
		}
		
		/// <summary>
		/// Renders a date box to the body buffer for the given history item
		/// </summary>
		/// <param name="strBuf">The StringBuilder to add the HTML to</param>
		/// <param name="item">The history item whose name and item count are shown</param>
		private void renderTimelineDateBox(StringBuilder strBuf, HistoryItem item) {
			// The group's name serves both as the element id and as the visible title. It is
			// followed by the group's item count and two one-pixel separator lines drawn with the
			// spacer image.
			strBuf.Append("<table class=\"timelineBox\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\n");
			strBuf.Append("<tr class=\"timelineBox\" ><td class=\"timelineBox\" valign=\"baseline\">\n");
			strBuf.Append("<div class=\"timelineBox\" id=\"" + item.GetName() + "\">\n");
			strBuf.Append(item.GetName());
			strBuf.Append("</div>\n");
			strBuf.Append("</td>\n<td valign=\"baseline\">\n");
			strBuf.Append("<div class=\"timelineBoxSubTitle\">(" + formatItemCount(item.GetItemCount()) + ")</div>");
			strBuf.Append("</td>\n</tr>\n</table>\n");
			strBuf.Append("<div class=\"timelineBoxSeparator1\"><img src=\"" + fSpacerImgUrl + "\" height=\"1\" /></div>\n");
			strBuf.Append("<div class=\"timelineBoxSeparator2\"><img src=\"" + fSpacerImgUrl + "\" height=\"1\" /></div>\n");
		}

		private void renderShowMore(StringBuilder body, int newsItemNumber, int historyItemNumber, bool visible){
			// visible sets this link's own display. The id prefix historyItemNumber and the three
			// ids passed to toggleVisibilityShowMore must match renderHideMore and the container
			// that generateBody writes.
			body.Append("<div style=\"display: " + ((visible) ? "block" : "none") + "; margin-left: 5px; background-color: " + ((newsItemNumber % 2 == 0) ? "white" : "rgb(245,245,245)") + ";\" class=\"item\" id=\"" + historyItemNumber + "showMoreLink\">\n");
			body.Append("<table class=\"item\">\n");
			body.Append("<tr>\n");
			body.Append("<td class=\"item\">\n");
			body.Append("<div class=\"showAll\">\n");
			string text = com.ibm.team.feeds.resources.FeedsResources.ItemViewer_SHOW_ALL_ITEMS;
			body.Append("<a onclick=\"toggleVisibilityShowMore('" + historyItemNumber + "showMoreLink','" + historyItemNumber + "hideMoreLink','" + historyItemNumber + "showMoreContainer');return false;\" href=\"javascript:;\">" + text + "</a>\n");
			body.Append("</div>\n");
			body.Append("</td>\n");
			body.Append("</tr>\n");
			body.Append("</table>\n");
			body.Append("</div>\n");
		}

		/// <summary>
		/// Renders the item to the body buffer
		/// </summary>
		/// <param name="body">The StringBuilder to add the HTML to</param>
		/// <param name="historyItemType">The type of history bin; i.e., today, yesterday, etc.</param>
		/// <param name="id">The HashCode of the news item</param>
		/// <param name="label">The Item Label</param>
		private void renderItem(StringBuilder body, int historyItemType, int id, ItemViewerLabel label, NewsItemWrapper element) {
			// An item renders open if expand-all is on or the user had expanded it earlier.
			bool bIsExpanded = fShowFullContent || fExpandedItems.Contains(System.Convert.ToString(id));

			bool bCanComment = CanAddInlineComment(element);
			// A comment block is reopened only for an item that can take comments and whose id is
			// still in fSavedComments.
			bool bHasSavedComment = bCanComment && fSavedComments.ContainsKey(System.Convert.ToString(id));
			string commentText = string.Empty;
			if (bHasSavedComment) {
				commentText = GetSavedComment(System.Convert.ToString(id));
			}

			string title = label.Title != null ? label.Title : com.ibm.team.feeds.resources.FeedsResources.ItemViewer_NO_TITLE;
			string link = label.Link;
			System.DateTime date = label.Date;
			string desc = label.Description != null ? label.Description : com.ibm.team.feeds.resources.FeedsResources.ItemViewer_NO_DESCRIPTION;

			body.Append("<div class=\"header\">\n");
			
			// Expand/Collapse Icon
			body.Append("<a href=\"javascript:toggleVisibility('" + id + "');\">\n");
			// The icon id is the item id plus "img". toggleVisibility, expand and collapse look up
			// that id to swap the image.
			body.Append("<img valign=\"center\" align=\"left\" id=\"" + id + "img\" src=\"" + (bIsExpanded ? fCollapseImgUrl : fExpandImgUrl) + "\" border=\"0\" />\n");
			body.Append("</a>\n");

			// Icon for the news source
			Uri img = label.Image;
			// Source icons are optional. Each one appears only when the label supplies an image
			// URI.
			if (img != null) {
				body.Append("<img title=\"");
				body.Append(label.ImageToolTip);
				body.Append("\" style=\"padding: 0; margin: 0;\" align=\"left\" src=\"");
				body.Append(FeedsUtils.CreateResourceURL(label.Image, label.ImageName));
				body.Append("\" />\n");
			}
			Uri secondaryImg = label.SecondaryImage;
			if (secondaryImg != null) {
				body.Append("<img title=\"");
				body.Append(label.SecondaryImageTooltip);
				body.Append("\" style=\"padding: 0; margin: 0;\" align=\"left\" src=\"");
				body.Append(FeedsUtils.CreateResourceURL(label.SecondaryImage, label.SecondaryImageName));
				body.Append("\" />\n");
			}
			
			// An item that can take comments gets an icon that reveals its hidden comment block.
			// Other items get a blank image of the same size, so the titles line up.
			if (bCanComment){
				body.Append("<a href=\"\" onclick=\"showCommentBlock('" + id + "comment'); return false; \">");
				body.Append("<img style=\"padding: 0; margin: 0;\" align=\"left\" id=\"" + id + "img\" src=\"");
				body.Append(this.fAddCommentImgUrl);
				body.Append("\" title=\"");
				body.Append(FeedsResources.AddComment);
				body.Append("\" width=\"16\" height=\"16\" border=\"0\" />");
				body.Append("</a>\n");
			} else {
				body.Append("<img style=\"padding: 0; margin: 0;\" align=\"left\" id=\"" + id + "img\" src=\"");
				body.Append(this.fBlankImgUrl);
				body.Append("\" width=\"16\" height=\"16\" border=\"0\" />");
			}

			body.Append("<img style=\"padding: 0; margin: 0;\" align=\"left\" src=\"" + fSpacerImgUrl + "\" height=\"1\" width=\"1\" />");

			Object item;
			// item stays null when the id is not in the map, for example for rows without a news
			// wrapper. In that case no read toggle is drawn and the label's own font weight is
			// kept.
			this.fIdToItemMap.TryGetValue(id + "", out item);
			
			if (item is NewsItemWrapper) {
				// The icon chosen here depends on the wrapper's IsUnread flag. update later swaps
				// it through the same 'itemimg' id.
				bool isUnread = !(((NewsItemWrapper) item).IsUnread == true);
				body.Append("<a href=\"javascript:" + CALLBACK_TOGGLE_READ + "('" + id + "');\">\n");
				string readImg;
				string tooltip = com.ibm.team.feeds.resources.FeedsResources.ItemViewer_TOGGLE_READ_STATE;
				if (isUnread) {
					readImg = fMarkReadImgUrl;
				} else {
					readImg = fMarkUnreadImgUrl;
				}
				body.Append("<img border=\"0\" style=\"padding: 0; margin: 0;\" align=\"left\" src=\"" + readImg + "\" id=\"itemimg" + id + "\" title=\"" + tooltip + "\" />");
						
				body.Append("</a>\n");
			}

			// Add title/link
			XMLString caption = 
				com.ibm.team.feeds.text.XMLString.createFromPlainText(title);
			// The title passes through XMLString before it is written, while the link is
			// HTML-encoded into the href.
			title = caption.getXMLText();
			// When a wrapper is mapped, the font weight comes from the wrapper, so read and unread
			// titles can look different.
			string font = generateFontCSS(label, item);
			
			if (link != null) {
				// The onclick sends markRead and returns false, so opening the item is left to
				// OnCallBack rather than the browser. The id 'link' plus the item id lets update
				// restyle the title later.
				body.Append("<a onclick=\"markRead('" + id + "'); return false; \"" + font  + " id=\"link" + id + "\" href=\"" + System.Net.WebUtility.HtmlEncode(link) + "\">" + title + "</a>\n");
			} else {
				body.Append("<span " + font + " >" + title + "</span>");
			}

			// Add date
			StringBuilder dateStr = new StringBuilder("<span class=\"date\">&nbsp;&nbsp;");
			// historyItemType is the group index. Group 0 shows a relative time difference, group
			// 1 a short time ("t" format), and later groups the full date with short time ("f"
			// format).
			if (historyItemType == 0) {
				dateStr.Append(HistoryBin.getReadableTimeDif(date)).Append("</span>");
			} else  if (historyItemType == 1) {
				dateStr.Append(ShortDateFormat(date)).Append("</span>");
			} else {
				dateStr.Append(MediumDateFormat(date)).Append("</span>");
			}
			body.Append(dateStr.ToString());
			body.Append("</div>\n");


			// Add content
			if (bCanComment) {
				// The block starts visible only when a draft exists. Its textarea is prefilled
				// with the text that PrepareRefresh captured.
				string commentDisplay = bHasSavedComment ? "" : "style=\"display:none;\"";
				body.Append("<div id=\"" + id + "comment" + "\" class=\"content\"" + " " + commentDisplay + ">\n");
				body.Append("<table>\n  <tr><td>\n");
				body.Append("<textarea id=\"" + id + "commenttextarea" + "\" rows=\"4\" cols=\"100\" value=content>" + commentText + "</textarea> \n");	
				body.Append("</td></tr>\n");
				
				body.Append("<tr><td>\n");
				body.Append("<input type=\"button\" class=\"commentButton\" value=\"" + com.ibm.team.feeds.resources.FeedsResources.SaveAndClose + "\" onClick=\"saveComment('" + id +"comment');\"></input> \n");
				body.Append("<input type=\"button\" class=\"commentButton\" value=\"" + com.ibm.team.feeds.resources.FeedsResources.Close + "\" style=\"margin-left: 5px;\" onClick=\"discardComment('" + id +"comment');\"></input> \n");
				body.Append("</td></tr>\n");
				body.Append("</table>\n");
				body.Append("</div>\n");
			}
			
			// The description is appended as the label gives it, inside a div whose id is the bare
			// item id that toggleVisibility targets.
			string display = (bIsExpanded) ? "" : "style=\"display:none;\"";
			body.Append("<div id=\"" + id + "\" class=\"content\" " + display + " >\n");
			body.Append(desc);
			body.Append("</div>\n");
		}
		
		private void renderHideMore(StringBuilder body, int newsItemNumber, int historyItemNumber, bool visible){
			// Mirror of renderShowMore. Its text names MAX_ITEMS_PER_HISTORY, and visible shows it
			// only while the group is expanded.
			body.Append("<div style=\"display: " + ((visible) ? "block" : "none") + "; margin-left: 5px; background-color: " + ((newsItemNumber % 2 == 0) ? "white" : "rgb(245,245,245)") + ";\" class=\"item\" id=\"" + historyItemNumber + "hideMoreLink\">\n");
			body.Append("<table class=\"item\">\n");
			body.Append("<tr>\n");
			body.Append("<td class=\"item\">\n");
			body.Append("<div class=\"showAll\">\n");
			string text = string.Format(com.ibm.team.feeds.resources.FeedsResources.ItemViewer_REDUCE_TO_N_ITEMS, MAX_ITEMS_PER_HISTORY);
			body.Append("<a onclick=\"toggleVisibilityShowMore('" + historyItemNumber + "showMoreLink','" + historyItemNumber + "hideMoreLink','" + historyItemNumber + "showMoreContainer');return false;\" href=\"javascript:;\">" + text + "</a>\n");
			body.Append("</div>\n");
			body.Append("</td>\n");
			body.Append("</tr>\n");
			body.Append("</table>\n");
			body.Append("</div>\n");
		}

		/// <summary>
		/// Dispatches page callbacks by id. value is an item id for read actions, an element id for
		/// expand, collapse and comment actions, a number string for pageYOffset, or a URL for
		/// openNonNewsItem.
		/// </summary>
		public void OnCallBack(string id, string value) {
			if (CALLBACK_PAGE_OFFSET.Equals(id)) {
				try {
					// A non-numeric offset resets the saved position to the top.
					fScrollposY = Int32.Parse(value);
				} catch (FormatException) {
					fScrollposY = 0;
				}
			} else if (CALLBACK_ITEM_EXPANDED.Equals(id) && !fExpandedItems.Contains(value)) {
				fExpandedItems.Add(value);
			} else if (CALLBACK_ITEM_COLLAPSED.Equals(id)) {
				fExpandedItems.Remove(value);
			} else if (CALLBACK_GROUP_EXPANDED.Equals(id) && !fExpandedGroups.Contains(value)) {
				fExpandedGroups.Add(value);
			} else if (CALLBACK_GROUP_COLLAPSED.Equals(id)) {
				fExpandedGroups.Remove(value);
			} else if (CALLBACK_MARK_READ.Equals(id)) {
				Object nItem;
				// Only a mapped wrapper is handled. An unread item is marked read, the channel's
				// unread count drops by one, a status event is fired and the row is restyled. The
				// item is then opened whether or not it was unread.
				this.fIdToItemMap.TryGetValue(value, out nItem);

				if (nItem is NewsItemWrapper) {
					NewsItemWrapper nItemWrapper = (NewsItemWrapper) nItem;
					bool isUnread = nItemWrapper.IsUnread == true;
					if (isUnread == true) {
						nItemWrapper.MarkedRead = true;
						((ChannelImpl) fChannel).increaseUnreadCount(-1);
						NewsItem[] readNews = new NewsItem[] {nItemWrapper.Handle} ;
						FireNewsChangedEvent(fChannel, readNews, null);
						update(new string[] {value});
					}
					// An external feed opens the wrapper's URL. Any other item opens through its
					// repository, but only when CanOpenNewsitem accepts the item's category and
					// link.
					if (fChannel.IsExternalFeed) {
						VisualStudioFeedsUtils.OpenItem(nItemWrapper.Url);
					} else if (CanOpenNewsitem(nItemWrapper.Handle, fChannel.Info.RepositoryId)){
						VisualStudioFeedsUtils.OpenItem(nItemWrapper.Handle, fChannel.Info.RepositoryId);
					}
				}
			} else if (CALLBACK_MARK_UNREAD.Equals(id)) {
				Object item = this.fIdToItemMap[value];

				if (item is NewsItemWrapper) {
					((NewsItemWrapper) item).MarkedRead = false;
				}
				update(new string[] {value});
			} else if (CALLBACK_TOGGLE_READ.Equals(id)) {
				// Toggling moves the channel's unread count by one in the matching direction. It
				// fires the status event with the item in either the read array or the unread
				// array, then restyles the row.
				Object item0 = this.fIdToItemMap[value];

				if (item0 is NewsItemWrapper) {
					NewsItemWrapper item = (NewsItemWrapper) item0;
					if (item.IsUnread == true) {
						item.MarkedRead = true;
						((ChannelImpl) fChannel).increaseUnreadCount(-1);
						NewsItem[] readNews = new NewsItem[] {item.Handle};
						this.FireNewsChangedEvent(fChannel, readNews, null);
						update(new string[] {value});
					} else {
						item.MarkedRead = false;
						((ChannelImpl) fChannel).increaseUnreadCount(1);
						NewsItem[] unreadNews = new NewsItem[] {item.Handle};
						this.FireNewsChangedEvent(fChannel, null, unreadNews);
						update(new string[] {value});
					}
				}
			} else if (CALLBACK_TOGGLE_EXPAND_ALL.Equals(id)) {
				// Branches on the current flag. collapseAll and expandAll each flip it.
				if (this.fShowFullContent) {
					this.collapseAll();
				} else {
					this.expandAll();
				}
			} else if (CALLBACK_MARK_ALL_READ.Equals(id)) {
			} else if (CALLBACK_TOGGLE_SHOW_HIDE_FILTERS.Equals(id)) {
				ToggleShowHideFilters();
			} else if (CALLBACK_NON_NEWS_ITEM.Equals(id)) {
				// A link from item content opens only if it is not empty and CanOpenNewsitem does
				// not reject it as a contributor page under the repository.
				string link = value;
				if (!string.IsNullOrEmpty(link)) {
					if (CanOpenNewsitem(link, fChannel.Info.RepositoryId)){
						VisualStudioFeedsUtils.OpenItem(link);
					}
				}
			} else if (CALLBACK_SHOW_COMMENT_BLOCK.Equals(id)){
				string nId;
				// Comment element ids are the item id plus "comment", so removing "comment" gives
				// the fSavedComments key. Opening a block adds an empty draft, so PrepareRefresh
				// will capture its text.
				nId = value.Replace("comment", string.Empty);
				
				if (!fSavedComments.ContainsKey(nId)) {
					fSavedComments.Add(nId, string.Empty);
				}
			} else if (CALLBACK_SAVE_COMMENT.Equals(id)){
				string nId;
				nId = value.Replace("comment", string.Empty);
				
				// here we store the comment	
				if (fSavedComments.ContainsKey(nId)){
					fSavedComments.Remove(nId);
				}
				// The draft is dropped before SaveComment reads the text from the page, so after
				// the next refresh the block is closed.
				SaveComment(value);
			} else if (CALLBACK_DISCARD_COMMENT.Equals(id)){
				string nId;
				nId = value.Replace("comment", string.Empty);
				
				// Closing without saving discards the draft, so the block does not reopen on
				// refresh.
				if (fSavedComments.ContainsKey(nId)) {
					fSavedComments.Remove(nId);
				}
			}
		}
		private void SaveComment(string value) {
			// value is the comment block id, for example "12345comment". Appending "textarea"
			// gives "12345commenttextarea", the textarea id, and removing "comment" gives the map
			// key "12345". A null script result yields a null comment.
			object[] methodArgs = { value + "textarea" };
			Object commentObj = null;
			commentObj = fBrowser.Document.InvokeScript("extractComment", methodArgs);

			string comment = null;
			if (commentObj != null){
				comment = commentObj.ToString();
			}

			string nId;
			nId = value.Replace("comment", string.Empty);
			
			// Only a mapped wrapper's NewsItem leads to a CommentAdded event.
			Object item = this.fIdToItemMap[nId];
			NewsItem newsItem = null;
			if (item != null && item is NewsItemWrapper){
				newsItem = ((NewsItemWrapper)item).Handle;
			}
			if (newsItem != null){
				FireCommentAddedEvent(newsItem, comment);
			}
		}
		
		private void ToggleShowHideFilters() {
			// Flips fHideFilters and passes the new value to the view. The next refresh renders
			// matching link text in renderMetaBox.
			if (this.fHideFilters) {
				fHideFilters = false;
				fControl.ShowFiltersPanel(false);
			} else {
				fHideFilters = true;
				fControl.ShowFiltersPanel(true);
			}
		}
		
		public void collapseAll() {
			// Clears the flag, so later refreshes render items collapsed, then runs the page's
			// collapse function for every mapped id. Each call also sends itemCollapsed through
			// Communicate.
			if (fBrowser == null || fBrowser.IsDisposed)
				return;
			this.fShowFullContent = false;
			string[] args = new string[1];
			foreach (string key in this.fIdToItemMap.Keys) {
				args[0] = key;
				fBrowser.Document.InvokeScript("collapse", args);
			}
		}
		
		public void expandAll() {
			// Sets the flag, so later refreshes render items expanded, then runs the page's expand
			// function for every mapped id. Each call also sends itemExpanded through Communicate.
			if (fBrowser == null || fBrowser.IsDisposed)
				return;
			this.fShowFullContent = true;
			string[] args = new string[1];
			foreach (string key in this.fIdToItemMap.Keys) {
				args[0] = key;
				fBrowser.Document.InvokeScript("expand", args);
			}
		}
		
		
		public void toggleRead(string id, bool read) {
			// Runs the page's toggleRead function with the id, which sends the toggleRead callback
			// back to the host.
			if (fBrowser == null || fBrowser.IsDisposed)
				return;
			string argument = string.Empty;
			argument = CALLBACK_TOGGLE_READ;
			string[] arg = new string[1];
			arg[0] = id;
			fBrowser.Document.InvokeScript(argument, arg);
		}
		
		public void toggleExpandAll() {
			// Invokes the page's toggleExpandAll, which swaps the link text and reports
			// toggleExpandAll back to the host.
			if (fBrowser == null || fBrowser.IsDisposed)
				return;
			fBrowser.Document.InvokeScript("javascript:toggleExpandAll()");
		}
		
		private string GetSavedComment(string id){
			// Returns the captured draft for an id, or an empty string when the id is null or has
			// no draft.
			if (id == null) {
				return string.Empty;
			}
			if (fSavedComments.ContainsKey(id)) {
				return fSavedComments[id];
			}
			return string.Empty;
		}
		
		private string generateFontCSS(ItemViewerLabel label){
			StringBuilder buf = new StringBuilder("style=\"");
			buf.Append(MarkupUtil.getFont(label.FontName, label.FontHeight, label.FontStyle, label.FontWeight))
			   .Append(" ");
			Color c = label.Color;
			buf.Append("color: ").Append(MarkupUtil.toCSS(c)).Append("; ");
			buf.Append("\" ");
			return buf.ToString();
		}
		
		/// <summary>
		/// Builds the inline style attribute for a title. A mapped NewsItemWrapper's FontWeight
		/// overrides the label's weight, and font, size, style and color come from the label.
		/// </summary>
		private string generateFontCSS(ItemViewerLabel label, Object item){
			StringBuilder buf = new StringBuilder("style=\"");
			System.Windows.FontWeight weight = label.FontWeight;
			if (item is NewsItemWrapper) {
				weight = ((NewsItemWrapper) item).FontWeight;
			}
			buf.Append(MarkupUtil.getFont(label.FontName, label.FontHeight, label.FontStyle, weight))
			   .Append(" ");
			Color c = label.Color;
			buf.Append("color: ").Append(MarkupUtil.toCSS(c)).Append("; ");
			buf.Append("\" ");
			return buf.ToString();
		}

		private object[] GetSortedElements(object[] elements) {
			return elements;
		}

		private string formatItemCount(int count) {
			// Formats the count into the localized items-found text shown beside a group title.
			string countString = Convert.ToString(count);
			return string.Format(com.ibm.team.feeds.resources.FeedsResources.ItemViewer_N_ITEMS_FOUND, countString);
		}

		/// <summary>
		/// Updates the links (i.e., relevant CSS classes) for an array of items,
		/// without repainting the display. An update may be required because,
		/// say, some of the items have been read and others not.
		/// </summary>
		/// <param name="items">The id's of the items to update</param>
		public void update(string[] items) {
			
			// Restyles rows in place without regenerating the page. Only ids whose mapped wrapper
			// has a visible handle are touched.
			if (fBrowser.IsDisposed){
				return;
			}
			
			for (int i = 0; i < items.Length; i++) {
				ItemViewerLabel label = new ItemViewerLabel(new Dictionary<string, string>());
				Object nItem = this.fIdToItemMap[items[i]];
				if (nItem != null && nItem is NewsItemWrapper && 
				    ((NewsItemWrapper) nItem).Handle.isIsVisible()) {
					this.fLabelProvider.UpdateLabel(label, nItem);
					Object[] methodArgs = new Object[2];
					methodArgs[0] = "link" + items[i];
					// The weight's text form is passed to updateLinkReadState, which assigns it to
					// the link's style.fontWeight.
					methodArgs[1] = ((NewsItemWrapper) nItem).FontWeight.ToString();
					fBrowser.Document.InvokeScript("updateLinkReadState", methodArgs);
					methodArgs[0] = "itemimg" + items[i];
					// Unread items get the unread icon, and all other items get the read icon.
					if (((NewsItemWrapper) nItem).IsUnread == true) {
						methodArgs[1] = fMarkUnreadImgUrl;
					} else {
						methodArgs[1] = fMarkReadImgUrl;
					}
					fBrowser.Document.InvokeScript("updateImageReadState", methodArgs);
				}
			}
			// The view reapplies its filter afterwards, so the filtering reflects the new read
			// state.
			if (fControl != null) {
				fControl.ApplyFilter();
			}
		}

		/// <summary>
		/// Generate a NewsChangedEvent
		/// </summary>
		/// <param name="channel">The channel whose news changed</param>
		/// <param name="readNews">The news items that were marked read</param>
		/// <param name="unreadNews">The news items that were marked unread</param>
		private void FireNewsChangedEvent(Channel channel, 
																      NewsItem[] readNews, 
																	  NewsItem[] unreadNews) {
			
			// Sends one status event naming the channel and the items marked read and unread.
			// Either array may be null.
			NewsEventArgs e = new NewsEventArgs(channel);
			e.ReadNews = readNews;
			e.UnreadNews = unreadNews;
			FeedManager.getDefault().fireNewsStatusChangedEvent(e);
		}

		#region Invocation
		private void OnRefreshFeedsView(object sender, FeedsEventArgs e) {
			Channel channel = e.Channel;
			// Only events for this viewer's channel trigger a refresh. Locking the channel keeps
			// two refreshes for that channel from running at once.
			if (this.fChannel != null && this.fChannel.Equals(channel)) {
				lock (fChannel) {
					refresh();
				}
			}
		}
		
		private void OnMarkAllRead(object sender, NewsEventArgs e) {
			Channel channel = e.Channel;
			// An all-read change for this channel is handled by regenerating the whole page, which
			// picks up the new read states.
			if (this.fChannel != null && this.fChannel.Equals(channel)) {
				lock (fChannel) {
					refresh();
				}
			}
		}
		#endregion
		
		
		private bool CanAddInlineComment(NewsItemWrapper element) {
			// A null wrapper cannot take a comment. Otherwise the feed manager decides by the
			// item's category.
			if (element != null) {
				NewsItem newsItem = element.Handle;
				return FeedManager.getDefault().CanCreateInlineComment(newsItem.getCategory());
			}
			return false;
		}
		
		private void FireCommentAddedEvent(NewsItem item, string comment){
			// Reads the item's itemId attribute from the feeds extension namespace. It then hands
			// the comment, item, parent control, channel and the channel's repository to the
			// comment mediator.
			string itemId = item.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, "itemId");
			InlineCommentEventArgs args = new InlineCommentEventArgs { NewsItem = item, 
				ItemId = itemId, Comment = comment, Parent = this.fParent, Channel = this.fChannel,
				Repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(fChannel.Info.RepositoryId)
			};
			VisualStudioFeedsEventsMediator.DefaultInstance.OnCommentAdded(args);
		}

		private bool CanOpenNewsitem(NewsItem item, String repositoryUrl) {
			
			// An item whose category is listed in SkipItemCategories is never opened. Otherwise
			// the item's link decides.
			if (FeedManager.getDefault().SkipItemCategories.Contains(item.getCategory())) {
				return false;
			}
			
			return CanOpenNewsitem(item.getLink(), repositoryUrl);
		}

		private bool CanOpenNewsitem(string url, String repositoryUrl) {
			Uri uri = new Uri(url);
			Uri server = new Uri(repositoryUrl);
			
			// The URL is matched against the contributor resource path under the repository URL. A
			// link equal to the repository base plus
			// "resource/itemName/com.ibm.team.repository.Contributor/" and one further segment
			// matches and returns false. Any other URL returns true.
			UriTemplate uriTemp = new UriTemplate("resource/itemName/com.ibm.team.repository.Contributor/{$user}");
			UriTemplateMatch match = uriTemp.Match(server, uri);
			if (match != null) {
				return false;
			}
			return true;
		}

		private string ShortDateFormat (DateTime date) {
			// "t" is the current culture's short time pattern.
			return string.Format("{0:t}", date);
		}

		private string MediumDateFormat (DateTime date) {
			// "f" is the current culture's full date with short time.
			return string.Format("{0:f}", date);
		}

		#endregion
	}
}
