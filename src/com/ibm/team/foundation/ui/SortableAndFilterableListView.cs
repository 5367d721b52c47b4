using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using RTCUI = com.ibm.team.foundation.ui.resources.UiUtilsResources;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Adds single-column equality filtering on top of click sorting.
    /// </summary>
    public class SortableAndFilterableListView : SortableListView
    {
        #region Delegate Def
        /// <summary>
        /// Deletegate definition used to get the cell contents for a particular gridrow
        /// and column
        /// </summary>
        public delegate object ObtainCellContent(object gridRow, GridViewColumn gridColumn);

        #endregion

        #region Properties

        /// <summary>
        /// Property used to delegate the functionality of getting the cell content for a 
        /// particular gridrow and column
        /// </summary>
        public ObtainCellContent CellContentProvider { get; set; }
        
        #endregion
        #region Methods

        /// <summary>
        /// Filter the list 
        /// </summary>
        /// <param name="filterColumn">The column whose cell content is used for filtering</param>
        /// <param name="filterValue">The value the cell content has to match</param>
        protected virtual void Filter(GridViewColumn filterColumn, object filterValue)
        {
            // Without a content provider, column or value the call does nothing, and any existing
            // filter stays in place.
            if (CellContentProvider == null || filterColumn == null || filterValue == null)
            {
                return;
            }

            ICollectionView dataView = CollectionViewSource.GetDefaultView (ItemsSource);
            // Some collection views cannot filter; the call is then ignored.
            if (dataView != null && dataView.CanFilter)
            {
                Predicate<object> filter = new Predicate<object>(
                    delegate (object target)
                    {
                        // The provider is read each time the filter runs, so replacing it later
                        // changes how rows are matched.
                        object cellContent = CellContentProvider(target, filterColumn);
                        // Rows match by Equals only, so a cell with null content never matches.
                        if (cellContent != null && cellContent.Equals(filterValue))
                            return true;
                                                
                        return false;
                    });

                dataView.Filter = filter;  
            }
        }

        #endregion

    }
}
