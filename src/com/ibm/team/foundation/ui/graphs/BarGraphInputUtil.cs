/*
 * Builds DataTable input for the bar graphs from parallel arrays: x labels, y values, and
 * optionally per-bar handler objects and tooltips. Each overload adds one typed column per array,
 * named by the caller, and one row per index, so row i pairs element i of every array. Every
 * overload returns null instead of throwing when any array is null or the lengths differ.
 */
using System.Data;

namespace com.ibm.team.foundation.ui.graphs
{
    public class BarGraphInputUtil
    {
        public static DataTable CreateBarGraphData<S, T>(S[] xElements, T[] yElements,
                                                            string xColumnName, string yColumnName)
        {
            // For example, 3 labels with 2 values returns null, while two empty arrays give a
            // table with both columns and no rows.
            if ((xElements == null) || (yElements == null) || (xElements.Length != yElements.Length))
            {
                return null;
            }
            int size = xElements.Length;

            DataTable dt = new DataTable();
            // The column names must differ, because DataTable rejects a duplicate name and throws
            // here.
            dt.Columns.Add(xColumnName, typeof(S));
            dt.Columns.Add(yColumnName, typeof(T));

            for (int i = 0; i < size; i++)
            {
                dt.Rows.Add(new object[] { xElements[i], yElements[i] });
            }

            return dt;
        }

        /// <summary>
        /// Handler values become each bar's Tag in VerticalBarGraph once HandlerFieldName names
        /// this column, and they come back in BarGraphEventArgs on clicks, hovers and context
        /// menus.
        /// </summary>
        public static DataTable CreateBarGraphData<S, T, U>(S[] xElements, T[] yElements, U[] handlers,
                                                       string xColumnName, string yColumnName, string handlerColumnName)
        {
            if ((xElements == null) || (yElements == null) || (handlers == null))
            {
                return null;
            }

            if ((xElements.Length != yElements.Length) || (xElements.Length != handlers.Length))
            {
                return null;
            }

            int size = xElements.Length;

            DataTable dt = new DataTable();
            dt.Columns.Add(xColumnName, typeof(S));
            dt.Columns.Add(yColumnName, typeof(T));
            dt.Columns.Add(handlerColumnName, typeof(U));

            for (int i = 0; i < size; i++)
            {
                dt.Rows.Add(new object[] { xElements[i], yElements[i], handlers[i] });
            }

            return dt;
        }

        /// <summary>
        /// VerticalBarGraph reads the tooltip column only when ToolTipFieldName names it and no
        /// BarToolTipHandler is set.
        /// </summary>
        public static DataTable CreateBarGraphData<S, T, U, V>(S[] xElements, T[] yElements, U[] handlers, V[] tooltips,
                                                       string xColumnName, string yColumnName, string handlerColumnName, string toolTipColumnName)
        {
            if ((xElements == null) || (yElements == null) || (handlers == null) || (tooltips == null))
            {
                return null;
            }

            if ((xElements.Length != yElements.Length) || (xElements.Length != handlers.Length) || (xElements.Length != tooltips.Length))
            {
                return null;
            }

            int size = xElements.Length;

            DataTable dt = new DataTable();
            dt.Columns.Add(xColumnName, typeof(S));
            dt.Columns.Add(yColumnName, typeof(T));
            dt.Columns.Add(handlerColumnName, typeof(U));
            dt.Columns.Add(toolTipColumnName, typeof(V));

            for (int i = 0; i < size; i++)
            {
                dt.Rows.Add(new object[] { xElements[i], yElements[i], handlers[i], tooltips[i] });
            }

            return dt;
        }
    }
}
