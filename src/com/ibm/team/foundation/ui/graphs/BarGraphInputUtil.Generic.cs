/*
 * Turns parallel arrays into a bar-graph DataTable, one row per index, with each column typed by
 * its generic parameter. Each overload returns null for missing or misaligned arrays; otherwise it
 * adds the columns, then fills the rows in that same column order.
 */
using System.Data;

namespace com.ibm.team.foundation.ui.graphs {
    public class BarGraphInputUtil<S, T, U, V> {
        public DataTable CreateBarGraphData(S[] xElements, T[] yElements,
            string xColumnName, string yColumnName) {
            // Empty arrays of equal length pass and yield a table with columns but no rows.
            if ((xElements == null) || (yElements == null) || (xElements.Length != yElements.Length)) {
                return null;
            }
            int count = xElements.Length;
            DataTable barGraphData = new DataTable();
            barGraphData.Columns.Add(xColumnName, typeof(S));
            barGraphData.Columns.Add(yColumnName, typeof(T));

            for (int i = 0; i < count; i++) {
                barGraphData.Rows.Add(new object[] { xElements[i], yElements[i] });
            }

            return barGraphData;
        }

        public DataTable CreateBarGraphData(S[] xElements, T[] yElements, U[] handlers, V[] tooltips,
            string xColumnName, string yColumnName, string handlerColumnName, string toolTipColumnName) {
            if ((xElements == null) || (yElements == null) || (handlers == null) || (tooltips == null)) {
                return null;
            }
            // Tooltips may be longer than the x values: with 3 x values and 5 tooltips, 3 rows are
            // built and the last two tooltips are ignored.
            if ((xElements.Length != yElements.Length) || (xElements.Length != handlers.Length)
                || (tooltips.Length < xElements.Length)) {
                return null;
            }
            int count = xElements.Length;
            DataTable barGraphData = new DataTable();
            barGraphData.Columns.Add(xColumnName, typeof(S));
            barGraphData.Columns.Add(yColumnName, typeof(T));
            // Column order here must match the value order in each row array below.
            barGraphData.Columns.Add(handlerColumnName, typeof(U));
            barGraphData.Columns.Add(toolTipColumnName, typeof(V));
            for (int i = 0; i < count; i++) {
                barGraphData.Rows.Add(new object[] { xElements[i], yElements[i], handlers[i], tooltips[i] });
            }
            return barGraphData;
        }
    }
}
