/*
 * Draws blame annotations for an editor view as colored markers in a named custom margin, and
 * keeps them aligned while the text is edited. AnnotateFile hands the view and a flat blame list
 * of eight strings per line to an AnnotationHelper. The helper finds the view's WPF host and
 * margin, groups consecutive lines by change set into marker runs, colors each change set by the
 * age of its timestamp and asks the margin's MarkerElement to draw them. It redraws on each layout
 * change, and a TextChangeListener on the buffer turns line edits into inserted or removed blame
 * rows before the runs are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;
using System.Windows.Input;
using System.Text;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.annotation.handler
{
    public class FileAnnotator : IAnnotationServiceProvider
    {
        public FileAnnotator()
        {
        }

        /// <summary>
        /// Annotates the view that has focus, since the argument 1 asks GetActiveView for a focused
        /// view. No blame list is passed, so the margin is drawn with no markers and later edits
        /// change nothing.
        /// </summary>
        public int AnnotateFile()
        {
            IVsTextManager textManager = (IVsTextManager)Package.GetGlobalService(typeof(SVsTextManager));
            IVsTextView view;
            textManager.GetActiveView(1, null, out view);
            return AnnotateFile(view, null, null, null);
        }

        /// <summary>
        /// Each call builds a fresh helper that keeps the given blame list and later inserts rows
        /// into it and removes rows from it as the text is edited, so the list passed in is changed
        /// in place.
        /// </summary>
        public int AnnotateFile(IVsTextView textView, IVsWindowFrame windowFrame, IList<String> blames, IMarkerClickCallbackHandler callbackHandler)
        {
            return new AnnotationHelper(textView, windowFrame, blames, callbackHandler).Annotate();
        }


        /// <summary>
        /// Holds the state of one annotated view: the blame rows, the marker runs built from them,
        /// the color picked for each change set and the outlining manager passed to every draw.
        /// </summary>
        class AnnotationHelper
        {
            /// <summary>
            /// Each source line takes eight consecutive entries in blames: 0 the line number as
            /// AddLocalLine writes it, 1 author, 2 change set id, 3 date, 4 reason, 5 comment, 6
            /// timestamp.
            /// </summary>
            private const int NUMBER_OF_PRINT_COLUMNS = 8;

            private readonly TextMarkerPackage package;

            /// <summary>
            /// Set only when the margin is a TextMarker whose framework element is a MarkerElement;
            /// while it is null, Draw does nothing.
            /// </summary>
            private com.ibm.team.foundation.ui.annotation.marker.MarkerElement markerElement;
            /// <summary>
            /// Marker runs from the latest PrepareMarkerInput call, drawn again on each layout
            /// change.
            /// </summary>
            private IList<MarkerHelperObject> input;


            private readonly IVsTextView textView;
            private readonly IVsWindowFrame windowFrame;
            private readonly IList<String> blames;
            private readonly IMarkerClickCallbackHandler callbackHandler;
            /// <summary>
            /// Stays null when the margin provider has no outlining service, and is then passed to
            /// MarkerElement.Draw as null.
            /// </summary>
            private IOutliningManager outliningManager;

            /// <summary>
            /// Maps change set id to color; it is filled by PreComputeColors and kept across edits,
            /// so a change set keeps its color while lines are added or removed.
            /// </summary>
            public Dictionary<String, Color> PreComputedColors { get; private set; }



            public AnnotationHelper(IVsTextView textView, IVsWindowFrame windowFrame, IList<String> blames, IMarkerClickCallbackHandler callbackHandler)
            {
                this.textView = textView;
                this.windowFrame = windowFrame;
                this.blames = blames;
                this.callbackHandler = callbackHandler;

                package = TextMarkerPackage.Instance;
            }

            /// <summary>
            /// Returns E_FAIL when the view exposes no IVsUserData. When the margin is missing it
            /// still returns S_OK, but nothing is drawn and no edit listener is attached.
            /// </summary>
            public int Annotate()
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** Invoked Annotate file method in VS2010"));

                IVsUserData vsTextViewUserData = textView as IVsUserData;

                if (vsTextViewUserData == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: Instance of IVsUserData received as null"));
                    return VSConstants.E_FAIL;
                }

                IWpfTextViewHost wpfTextViewHost = null;

                Object wpfTextViewHostObj;
                Guid wpfTextViewHostId = DefGuidList.guidIWpfTextViewHost;

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: Going to retrieve IWpfTextViewHost instance"));

                vsTextViewUserData.GetData(ref wpfTextViewHostId, out wpfTextViewHostObj);
                // GetData with the WPF text view host id yields the editor's WPF host, which the
                // event wiring below needs to be present.
                wpfTextViewHost = (IWpfTextViewHost)wpfTextViewHostObj;

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: IWpfTextViewHost == null: " + (wpfTextViewHost == null)));

                wpfTextViewHost.HostControl.MouseLeftButtonUp += new MouseButtonEventHandler(HostControl_MouseLeftButtonUp);
                //Initialize the annotation margin 
                IWpfTextViewMargin customMargin = wpfTextViewHost.GetTextViewMargin("IBM_RTC_AnnotationMargin");


                // Subscribed before markerElement and input are set, which is why Draw checks both
                // for null before drawing.
                wpfTextViewHost.TextView.LayoutChanged += new EventHandler<TextViewLayoutChangedEventArgs>(TextView_LayoutChanged);


                if (customMargin != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: Custom margin not null"));

                    com.ibm.team.foundation.ui.annotation.marker.TextMarker markerElementHost = customMargin as com.ibm.team.foundation.ui.annotation.marker.TextMarker;

                    if (markerElementHost != null)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: Obtained instance of text marker"));

                        // The margin's framework element may be of another type, in which case
                        // markerElement stays null and no drawing happens.
                        this.markerElement = markerElementHost.GetMarginFrameworkElement() as com.ibm.team.foundation.ui.annotation.marker.MarkerElement;

                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "***** VS2010: MarkerElement not null, going to draw rectangles"));

                        // The outlining manager is fetched before the first draw so that it can be
                        // passed to it.
                        if (markerElementHost.MarginProvider.OutliningManagerService != null)
                        {
                            outliningManager = markerElementHost.MarginProvider.OutliningManagerService.GetOutliningManager(wpfTextViewHost.TextView);
                        }

                        if (this.markerElement != null)
                        {
                            // Passing true forces the colors to be recomputed from the fresh blame
                            // list.
                            input = PrepareMarkerInput(blames, callbackHandler, true);
                            //the drawing involves some canvas operation including removing child elements,
                            //this must be done from the UI thread
                            this.markerElement.Draw(input, outliningManager);
                        }
                    }
                    // Registered whenever the margin exists, even without a MarkerElement; edits
                    // then still update blames and input, but Draw skips drawing.
                    RegisterTextChangeListener(textView);
                }
                return VSConstants.S_OK;
            }

            /// <summary>
            /// Reads the collapsed state through the ICollapsible base interface.
            /// </summary>
            private bool IsRegionCollapsed(ICollapsed region)
            {
                if (!((ICollapsible)region).IsCollapsed)
                {
                    return false;
                }
                return true;
            }

            private void Draw()
            {
                if (this.markerElement != null && input != null)
                {
                    this.markerElement.Draw(input, outliningManager);
                }
            }

            /// <summary>
            /// Layout changes come with scrolling, resizing and reformatting, so markers are drawn
            /// again against the current view.
            /// </summary>
            void TextView_LayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
            {
                Draw();
            }


            void HostControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
            }


            /// <summary>
            /// Subscribes a TextChangeListener at the buffer's IVsTextLinesEvents connection point.
            /// If GetBuffer fails or gives no buffer, edits never reach UpdateInput.
            /// </summary>
            private void RegisterTextChangeListener(IVsTextView textView)
            {
                IVsTextLines buffer;
                int hresult = textView.GetBuffer(out buffer);
                if (hresult == VSConstants.S_OK && buffer != null)
                {
                    IConnectionPointContainer container = (IConnectionPointContainer)buffer;
                    uint cookie = 0;

                    IConnectionPoint connectionPoint;
                    Guid guidConnectionPointCategory = typeof(IVsTextLinesEvents).GUID;
                    container.FindConnectionPoint(ref guidConnectionPointCategory, out connectionPoint);

                    connectionPoint.Advise(new TextChangeListener(this), out cookie);

                }
            }


            /// <summary>
            /// Walks the rows in order and emits one MarkerHelperObject per run of consecutive
            /// lines with the same non-null change set, with BeginLine inclusive and EndLine
            /// exclusive, both 0-based. A row with a null id ends a run and starts none. For ids A,
            /// A, null, B: row 2 closes A as [0,2), row 3 opens B, and the last-row step adds B as
            /// [3,4). A trailing group of fewer than eight entries is ignored.
            /// </summary>
            private IList<MarkerHelperObject> PrepareMarkerInput(IList<String> blames, IMarkerClickCallbackHandler annotationClickCallbackHandler, bool preComputeColors)
            {
                // Colors are recomputed when asked for or when none exist yet; otherwise ids
                // missing from the cached map are drawn black by CreateMarkerHelperObject.
                if (preComputeColors || PreComputedColors == null)
                {
                    PreComputedColors = PreComputeColors(blames);
                }


                IList<MarkerHelperObject> input = new List<MarkerHelperObject>();

                // Null blames give an empty list, so the margin is drawn without markers.
                if (blames == null) return input;

                int numberOfLines = blames.Count / NUMBER_OF_PRINT_COLUMNS;

                int beginLine = 0;
                int endLine = 0;

                int priority = 1;

                String prevChangeSetId = null;
                for (int i = 0; i < numberOfLines; i++)
                {
                    // endLine follows i, so a run closed at row i ends just before it.
                    endLine = i;
                    String changeSetId = blames[NUMBER_OF_PRINT_COLUMNS * i + 2];

                    if (changeSetId == null && prevChangeSetId == null)
                    {
                        //ignore.
                        //This happens when we are still waiting for server and the Modified Note 
                        //is not known and thus the printStream entry contains the character
                        //representation of null object.
                    }
                    else if (prevChangeSetId != null && changeSetId == null)
                    {
                        // The tooltip describes the run's last row, i - 1. beginLine is left
                        // unchanged here; the next non-null row sets it.
                        int whileLine = i - 1;
                        String tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 1], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 3], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 5], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 4], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 2]);
                        input.Add(CreateMarkerHelperObject(priority++, PreComputedColors, beginLine, endLine, prevChangeSetId, tooltipText, annotationClickCallbackHandler));
                    }
                    else if (prevChangeSetId == null && changeSetId != null)
                    {
                        beginLine = i;
                    }
                    else if (!changeSetId.Equals(prevChangeSetId))
                    {
                        int whileLine = i - 1;
                        String tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 1], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 3], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 5], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 4], blames[NUMBER_OF_PRINT_COLUMNS * whileLine + 2]);
                        input.Add(CreateMarkerHelperObject(priority++, PreComputedColors, beginLine, endLine, prevChangeSetId, tooltipText, annotationClickCallbackHandler));
                        // The row that ended the old run starts the new one, since endLine equals
                        // i here.
                        beginLine = endLine;
                    }
                    // The last row closes the open run at numberOfLines. If that row's id is null,
                    // any run was already closed above and nothing is added.
                    if (i == numberOfLines - 1)
                    {
                        //For the last line.
                        String tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * i + 1], blames[NUMBER_OF_PRINT_COLUMNS * i + 3], blames[NUMBER_OF_PRINT_COLUMNS * i + 5], blames[NUMBER_OF_PRINT_COLUMNS * i + 4], blames[NUMBER_OF_PRINT_COLUMNS * i + 2]);
                        if (changeSetId != null)
                            input.Add(CreateMarkerHelperObject(priority++, PreComputedColors, beginLine, numberOfLines, changeSetId, tooltipText, annotationClickCallbackHandler));
                    }
                    prevChangeSetId = changeSetId;
                }
                return input;
            }

            /// <summary>
            /// Builds a four-line tooltip with author, date, comment and reason, each after its
            /// label, and replaces a null or empty comment with the no-comment text. The unknown
            /// change set id yields only its own message and two line breaks.
            /// </summary>
            private String CreateTooltipText(String author, String date, String comment, String reason, String changeSetId)
            {
                if ("unknown_changeset".Equals(changeSetId))
                {
                    return ScmCommonConstants.Tooltip_UnknownChangeSet + "\n\n";
                }
                if (String.IsNullOrEmpty(comment))
                {
                    comment = ScmCommonConstants.Tooltip_NoComment;
                }
                StringBuilder buffer = new StringBuilder(ScmCommonConstants.Tooltip_Author + author);

                buffer.Append("\n" + ScmCommonConstants.Tooltip_Date + date);
                buffer.Append("\n" + ScmCommonConstants.Tooltip_Comment + comment);
                buffer.Append("\n" + ScmCommonConstants.Tooltip_Reason + reason);

                return buffer.ToString();
            }

            /// <summary>
            /// Looks the change set up in the color map and uses black for an id the map lacks.
            /// </summary>
            private MarkerHelperObject CreateMarkerHelperObject(int index, Dictionary<String, Color> cache, int beginLine, int endLine, String changeSetId, String tooltipText, IMarkerClickCallbackHandler callbackHandler)
            {
                Color color;
                if (cache.ContainsKey(changeSetId))
                {
                    color = cache[changeSetId];
                }
                else
                {
                    color = Colors.Black;
                }

                return new MarkerHelperObject { BeginLine = beginLine, EndLine = endLine, ChangeSetId = changeSetId, MarkerColor = color, Tooltip = tooltipText, CallbackHandler = callbackHandler };
            }



            /// <summary>
            /// Gives each distinct non-null change set one color, chosen from the timestamp (entry
            /// 6) of the first row where it appears. Ids fall into five groups: after the week
            /// edge, else after the month edge, else after the year edge, else older, plus a
            /// separate group when the timestamp does not parse as a long. Each group has its own
            /// base hue, and ids are shaded in the order they are first seen.
            /// </summary>
            private Dictionary<String, Color> PreComputeColors(IList<String> blames)
            {
                Dictionary<String, Color> colorBox = new Dictionary<String, Color>(5);

                if (blames == null) return colorBox;

                DateTime now = DateTime.Today;

                IList<String> lastWeek = new List<String>(5);
                IList<String> lastMonth = new List<String>(5);
                IList<String> lastQuarter = new List<String>(5);
                IList<String> lastYear = new List<String>(5);
                IList<String> unknownTimestamp = new List<String>(1);

                Color color = new Color();
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

                // The edges come from TimelineUtils applied to today's date at midnight. The
                // comparisons below are strict, so a date exactly on an edge falls into the older
                // group.
                DateTime weekEdge = TimelineUtils.TrimToWeek(now.Ticks);
                DateTime monthEdge = TimelineUtils.TrimToMonth(now.Ticks);
                DateTime yearEdge = TimelineUtils.TrimToYear(now.Ticks);

                int numberOfLines = blames.Count / NUMBER_OF_PRINT_COLUMNS;

                for (int i = 0; i < numberOfLines; i++)
                {
                    String changeSetId = blames[NUMBER_OF_PRINT_COLUMNS * i + 2];
                    if ((changeSetId != null) && (!colorBox.ContainsKey(changeSetId)))
                    {
                        long longTimestamp = 0;
                        bool validTimestamp = long.TryParse(blames[NUMBER_OF_PRINT_COLUMNS * i + 6], out longTimestamp);

                        if (validTimestamp)
                        {
                            DateTime dateTime = DateUtils.GetDateFromTimestamp(longTimestamp);
                            if (dateTime.CompareTo(weekEdge) > 0)
                            {
                                lastWeek.Add(changeSetId);
                            }
                            else if (dateTime.CompareTo(monthEdge) > 0)
                            {
                                lastMonth.Add(changeSetId);
                            }
                            else if (dateTime.CompareTo(yearEdge) > 0)
                            {
                                lastQuarter.Add(changeSetId);
                            }
                            else
                            {
                                lastYear.Add(changeSetId);
                            }
                        }
                        else
                        {
                            // An empty timestamp, as AddLocalLine writes, fails TryParse; such
                            // rows also have a null id, so the check above skips them.
                            unknownTimestamp.Add(changeSetId);
                        }

                        // A default Color placeholder, which AssignColorForChangesets overwrites
                        // once all groups are known.
                        colorBox.Add(changeSetId, color);
                    }
                }

                // Groups are shaded separately, so each one starts again from its base hue and the
                // first luminance.
                AssignColorForChangesets(colorBox, lastWeek, 0);
                AssignColorForChangesets(colorBox, lastMonth, 240);
                AssignColorForChangesets(colorBox, lastQuarter, 120);
                AssignColorForChangesets(colorBox, lastYear, 200);
                AssignColorForChangesets(colorBox, unknownTimestamp, 60);


                return colorBox;
            }

            /// <summary>
            /// Cycles five luminances at full saturation and moves the hue up by 10 after every
            /// fifth id. With base 240 and seven ids, hueArr is [240, 250]: ids 1 to 5 get hue 240
            /// at luminances 0.30 to 0.9, and ids 6 and 7 get hue 250 at 0.30 and 0.5.
            /// </summary>
            private void AssignColorForChangesets(IDictionary<String, Color> colorBox, IList<String> changeSets, int baseHueValue)
            {
                if (changeSets.Count > 0)
                {
                    Single[] lumArr = { 0.30f, 0.5f, 0.70f, 0.8f, 0.9f };
                    // count / 5 + 1 entries cover every id; with an exact multiple of five the
                    // last entry is not reached.
                    int[] hueArr = new int[changeSets.Count / lumArr.Length + 1];


                    for (int i = 0; i < hueArr.Length; i++)
                    {
                        // Wraps past 360; for example base 200 at index 16 gives 0.
                        hueArr[i] = (baseHueValue + 10 * i) % 360;
                    }

                    int R, G, B;

                    Color color;
                    int hueIndex = 0;
                    int lumIndex = 0;
                    foreach (String changeSet in changeSets)
                    {
                        HSLColorUtil.GetRGBFromHSLColor(hueArr[hueIndex], 1, lumArr[lumIndex], out R, out G, out B);
                        color = GetColorFromRGB(R, G, B);
                        if (colorBox.ContainsKey(changeSet))
                        {
                            colorBox[changeSet] = color;
                        }
                        if (lumIndex == lumArr.Length - 1)
                        {
                            hueIndex++;
                        }
                        lumIndex = (++lumIndex) % lumArr.Length;
                    }
                }
            }

            /// <summary>
            /// Convert.ToByte throws OverflowException for values outside 0 to 255.
            /// </summary>
            private Color GetColorFromRGB(int R, int G, int B)
            {
                return Color.FromRgb(Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B));
            }

            private void AddLocalLine(IList<String> blames, int addedLinenumber)
            {
                int elementLoc = addedLinenumber * NUMBER_OF_PRINT_COLUMNS;
                // When the new row goes right after the last one, the first entry is appended
                // rather than inserted.
                if (elementLoc == blames.Count)
                    blames.Add(null);
                else
                    blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, String.Empty);
                blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, null);
                blames.Insert(elementLoc, Convert.ToString(addedLinenumber + 1));
            }

            /// <summary>
            /// Removes linesToRemove rows starting at 0-based startLine; startLine 5 with 2 lines
            /// removes entries 40 to 55. blames must be a List&lt;String&gt;, and any exception is
            /// caught and logged by UpdateInput.
            /// </summary>
            private void RemoveLocalLines(IList<String> blames, int startLine, int linesToRemove)
            {
                List<String> list = blames as List<String>;
                int fromLoc = startLine * NUMBER_OF_PRINT_COLUMNS;
                int range = linesToRemove * NUMBER_OF_PRINT_COLUMNS;

                list.RemoveRange(fromLoc, range);
            }

            /// <summary>
            /// Called by the buffer listener for each batch of line changes. Insertions are applied
            /// before deletions, each in the given order, and a failing edit is logged and skipped.
            /// The runs are then rebuilt with the cached colors and drawn again.
            /// </summary>
            internal void UpdateInput(IList<int> addedLines, IList<LineRange> deletedLines, IList<int> modifiedLines)
            {

                if (blames == null) return;
                lock (blames)
                {

                    // Within one change the added line numbers ascend, so each inserted row lands
                    // right after the previous one.
                    foreach (int addedLinenumber in addedLines)
                    {
                        try
                        {
                            AddLocalLine(blames, addedLinenumber);
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "Error occurred in updating blames with locally added line" + e));
                        }
                    }

                    foreach (LineRange lineRange in deletedLines)
                    {
                        try
                        {
                            RemoveLocalLines(blames, lineRange.BeginLine, lineRange.Size);
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, String.Format(System.Globalization.CultureInfo.CurrentCulture, "Error occurred in updating blames with locally deleted line" + e));
                        }
                    }
                }
                input = PrepareMarkerInput(blames, callbackHandler, false);
                Draw();
            }

        }//class-AnnotationHelper 

        /// <summary>
        /// Receives buffer line-change events, sorts each TextLineChange into lines edited in
        /// place, added or removed, and passes all three lists to the helper.
        /// </summary>
        class TextChangeListener : IVsTextLinesEvents
        {
            private const int NUMBER_OF_PRINT_COLUMNS = 8;

            readonly AnnotationHelper annotator;

            public TextChangeListener(AnnotationHelper annotationHelper)
            {
                this.annotator = annotationHelper;
            }

            public void OnChangeLineAttributes(int iFirstLine, int iLastLine)
            {
            }
            /// <summary>
            /// Compares each change's old and new end lines; when they are equal, the lines from
            /// iStartLine to the end were edited without changing the line count.
            /// </summary>
            public void OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
            {
                List<int> lineModified = new List<int>();
                List<int> lineAdded = new List<int>();
                List<LineRange> lineRemoved = new List<LineRange>();
                foreach (TextLineChange textLineChange in pTextLineChange)
                {
                    if (textLineChange.iOldEndLine == textLineChange.iNewEndLine) //no new lines added. some edit on a line
                    {
                        for (int i = textLineChange.iStartLine; i <= textLineChange.iOldEndLine; i++)
                        {
                            lineModified.Add(i);
                        }
                    }
                    else if (textLineChange.iOldEndLine < textLineChange.iNewEndLine) //new line added.
                    {
                        // Lines after the old end line up to the new end are counted as new; the
                        // lines up to the old end are treated as edited.
                        for (int i = textLineChange.iOldEndLine + 1; i <= textLineChange.iNewEndLine; i++)
                        {
                            lineAdded.Add(i);
                        }
                    }
                    else if (textLineChange.iNewEndLine < textLineChange.iOldEndLine)//some lines deleted.
                    {
                        // Removes the lines after the new end line up to the old end; example new
                        // end 4, old end 6 removes lines 5 and 6.
                        lineRemoved.Add(new LineRange(textLineChange.iNewEndLine + 1, textLineChange.iOldEndLine));
                    }

                }
                // One UpdateInput call per event batch, so the markers are rebuilt and drawn once
                // for all the changes in it.
                annotator.UpdateInput(lineAdded, lineRemoved, lineModified);
            }
        }

        /// <summary>
        /// A 0-based line range for a deletion, with both ends included.
        /// </summary>
        class LineRange
        {
            public int BeginLine { get; private set; }
            public int EndLine { get; private set; }
            public int Size
            {
                get
                {
                    return EndLine - BeginLine + 1;
                }
            }

            public LineRange(int begin, int end)
            {
                BeginLine = begin;
                EndLine = end;
            }
        }

    }//class-FileAnnotator

}//namespace-handler
