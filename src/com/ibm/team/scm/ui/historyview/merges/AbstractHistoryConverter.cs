using System.Collections;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using System;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.ui;
using System.Windows.Data;
using System.Globalization;

namespace com.ibm.team.scm.ui.historyview.merges
{
    /**
     * Converter that produces multiple values for ScmHistoryEntry changes.
     */
    public abstract class AbstractHistoryConverter : MarkupExtension, IMultiValueConverter
    {

        /// <summary>
        /// Brushes handed out so far, kept so subclasses can choose colours that differ from those
        /// already in use.
        /// </summary>
        protected Brush[] allocatedColors;

        public abstract object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture);
        /// <summary>
        /// Conversion is one-way; the graph is only ever drawn from the history data.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        /**
         * Each converter can stash useful data for the next phase of processing.
         * This prevents it from having to recompute the data.
         * This is shared among many converters
         */
        protected Hashtable mergeData = new Hashtable();
    }

}
