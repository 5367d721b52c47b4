/*
 * Turns one row of an intermediate-state history into a Canvas that draws that row's slice of the
 * merge graph. Initialize must run first, with the whole history. It fills mergeData with one
 * ChangeNode per entry and turns each entry's Predecessors indexes into node references. Convert
 * then looks up the row's ChangeNode, sizes a Canvas to the list item's height and the column's
 * width, and draws lines and a square through GC. The two brushes in allocatedColors are chosen on
 * the first Convert and reused for every later row.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.merges;
using MarkupExtension = System.Windows.Markup.MarkupExtension;
using IServiceProvider = System.IServiceProvider;

namespace com.ibm.team.scm.ui.historyview.merges
{
    public class IntermediateStateHistoryConverter : MergeGraphConverter
    {
        private const int NODE_SIZE = 7;

        public static IntermediateStateHistoryConverter Instance
        {
            get { return instance; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }

        #region IValueConverter Members

        /// <summary>
        /// Converts the lines and node from consecutive items in the intermediate state history
        /// </summary>
        /// <param name="values">
        /// ScmIntermediateChangeNode
        /// ListViewItem
        /// GridViewColumn
        /// </param>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ScmIntermediateChangeNode intermediate = values[0] as ScmIntermediateChangeNode;
            // Returns null without drawing when the first value is not a ScmIntermediateChangeNode
            // or when the target type is not object.
            if (intermediate == null || targetType != typeof(object))
                return null;

            // The lookup only finds the node if Initialize was called with a history containing
            // this same node object.
            ChangeNode node = (ChangeNode)mergeData[intermediate];

            // get width and height of ListViewItem and width of GridViewColumn
            ListViewItem lvitem = values[1] as ListViewItem;
            double itemHeight = lvitem.ActualHeight;
            GridViewColumn gridCol0 = values[2] as GridViewColumn;
            double width = gridCol0.ActualWidth;

            // create Canvas for ListView cell (column 0)
            Canvas rect = new Canvas();
            rect.Width = width;
            rect.Height = itemHeight;

            // create graphics context
            GC gc = new GC(rect);

            // draw graph
            double x = 0;
            double y = 0;

            // x1 is the column of the main vertical line, half the row height in from the left
            // edge; a row 20 high gives x1 = 10.
            double x1 = x + rect.Height / 2;

            Brush[] colors;
            // Colours are picked once, to contrast with the background of the first item
            // converted. Later rows reuse them even if their background differs. Index 0 is the
            // main line and index 1 is the branch line.
            if (allocatedColors == null)
            {
                colors = ColorUtil.chooseContrastingColors(lvitem.Background, 2);
                allocatedColors = new Brush[2];
                for (int i = 0; i < colors.Length; i++)
                {
                    allocatedColors[i] = colors[i];
                }
            }
            Brush mainLineColor = allocatedColors[0];

            // set color
            gc.Color = mainLineColor;

            // draw to predecessor
            double y1 = y + rect.Height / 2;
            // draw from successor
            double y2 = y + rect.Height;
            // y is moved up by the gap CalculateGap returns for this item, so lines drawn to y
            // start above the cell's top edge when that gap is positive.
            y = y - CalculateGap(lvitem);

            // draw branch status
            if (node.Type == 2)
            {
                // A branch node (Type 2) gets a second-colour line NODE_SIZE + 1 = 8 pixels right
                // of the main column. The main line still runs from the bottom of the row to y.
                int gap = NODE_SIZE + 1;
                gc.Color = allocatedColors[1];
                gc.drawLine(x1 + gap, y1, x1 + gap, y);

                gc.Color = mainLineColor;
                gc.drawLine(x1, y2, x1, y);
            }

            // For each predecessor of Type 2, a diagonal runs from the row centre down to the
            // offset branch column. The straight main line to the bottom is drawn whenever any
            // predecessor exists.
            if (node.PredecessorNodes != null && node.PredecessorNodes.Length > 0)
            {
                foreach (ScmIntermediateChangeNode predecessor in node.PredecessorNodes)
                {
                    if (predecessor.Type == 2)
                    {
                        int gap = NODE_SIZE + 1;
                        gc.Color = allocatedColors[1];
                        gc.drawLine(x1, y1, x1 + gap, y2);
                        gc.Color = mainLineColor;
                    }
                }
                gc.drawLine(x1, y1, x1, y2);
            }

            if (node.Successors != null && node.Successors.Length > 0)
            {
                // A node with successors connects its centre upward to y.
                gc.drawLine(x1, y1, x1, y);
            }


            // draw baseline suspend state
            if (node.Type == 4)
            {
                // A Type 4 node is marked with an 8-pixel horizontal tick across the centre
                // instead of a square.
                gc.drawLine(x1 - 4, y1, x1 + 4, y1);
            }

            // draw merge node
            if (node.Type != 4)
            {
                int gap = 0;
                if (node.Type == 2)
                {
                    gap = NODE_SIZE + 1;
                    gc.Color = allocatedColors[1];
                }
                // NODE_SIZE / 2 is integer division, giving 3. With x1 = 10 and y1 = 10 the 7x7
                // square covers 7..14 on both axes; for Type 2 it is shifted 8 pixels right into
                // the branch column.
                gc.fillRectangle(x1 - NODE_SIZE / 2 + gap, y1 - NODE_SIZE / 2, NODE_SIZE, NODE_SIZE);
            }

            return rect;
        }

        #endregion

        /// <summary>
        /// Instance and ProvideValue both return this one object, so XAML bindings and code share
        /// its mergeData and allocated colours.
        /// </summary>
        static readonly IntermediateStateHistoryConverter instance = new IntermediateStateHistoryConverter();

        public void Initialize(ScmIntermediateHistory history)
        {
            // Entries from any earlier history are discarded before the new one is loaded.
            mergeData.Clear();
            if (history.History != null)
            {
                for (int i = 0; i < history.History.Length; i++)
                {
                    ScmIntermediateChangeNode node = history.History[i];

                    ChangeNode changeNode = new ChangeNode(node);
                    if (node.Predecessors != null)
                    {
                        ScmIntermediateChangeNode[] predecessors =
                                new ScmIntermediateChangeNode[node.Predecessors.Length];
                        for (int j = 0; j < node.Predecessors.Length; j++)
                        {
                            // Each Predecessors entry is an index into history.History, so it must
                            // lie within that array's bounds.
                            int index = node.Predecessors[j];
                            predecessors[j] = history.History[index];
                        }
                        changeNode.PredecessorNodes = predecessors;
                    }
                    mergeData[node] = changeNode;
                }
            }
        }
    }

    /// <summary>
    /// Copies the scalar fields of an intermediate node and adds PredecessorNodes, the predecessors
    /// resolved by Initialize.
    /// </summary>
    public class ChangeNode : ScmIntermediateChangeNode
    {
        public ChangeNode(ScmIntermediateChangeNode next)
        {
            ChangeSetId = next.ChangeSetId;
            Date = next.Date;
            Predecessors = next.Predecessors;
            StateId = next.StateId;
            Successors = next.Successors;
            Type = next.Type;
        }

        public ScmIntermediateChangeNode[] PredecessorNodes { get; set; }
    }
}
