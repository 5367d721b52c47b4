/*
 * Builds, for one grid column, a short list of distinct non-null cell values to offer as filter
 * choices. The list is filled lazily on first read of DistinctValues. It pulls fresh rows from the
 * row provider and reads each cell through the cell provider. It stops after DEFAULT_SIZE values
 * and records whether more exist.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui {
	public class CollectionViewColumnFilterDataProvider<T> {

		public delegate Object ObtainCellContent( T gridRow, GridViewColumn gridColumn );
		public ObtainCellContent CellContentProvider { get; private set; }

		public delegate ICollection<T> ObtainGridRows();
		public ObtainGridRows GridRowsProvider { get; private set; }

		private ICollection<T> GridRows;

		public GridViewColumn Column { get; private set; }
		private const int DEFAULT_SIZE = 10;
		private List<Object> distinctValues;
		public List<Object> DistinctValues {
			get {
				// Only the first read populates the list; later reads return the same list even if
				// the rows have changed.
				if ( !isListComputed ) {
					PopulateFilterWithFirstFewElements();
				}
				return distinctValues;
			}
			private set {
				distinctValues = value;
			}
		}

		public bool HasMoreElements { get; private set; }
		private int lastVisitedRow;
		private bool isListComputed;

		public CollectionViewColumnFilterDataProvider(ObtainCellContent cellContentProvider, ObtainGridRows gridRowsProvider, GridViewColumn column) {
			this.CellContentProvider = cellContentProvider;
			this.GridRowsProvider = gridRowsProvider;
			this.Column = column;
			this.DistinctValues = new List<Object>(DEFAULT_SIZE);
		}

		private void PopulateFilterWithFirstFewElements() {

			if ( !this.isListComputed ) {
				isListComputed = true;
			}

			// Refresh the grid rows
			this.GridRows = this.GridRowsProvider();
			// A null row collection leaves the list empty and HasMoreElements false.
			if ( this.GridRows != null ) {
				HashSet<Object> tempfilterList = new HashSet<Object>();
				Object content;

				foreach ( var gridRow in this.GridRows ) {
					content = this.CellContentProvider( gridRow, this.Column );
					// Null cells and repeated values are skipped, so the list keeps first-seen
					// order without duplicates.
					if ( content != null && !tempfilterList.Contains( content ) ) {
						if ( tempfilterList.Count < DEFAULT_SIZE ) {
							tempfilterList.Add( content );
							this.DistinctValues.Add( content );
						} else {
							// Set only when an eleventh distinct value is found. For rows A,B,A,C
							// the list is A,B,C and this stays false.
							this.HasMoreElements = true;
							break;
						}
					}
					// Counts rows scanned; the row that triggers the break is not counted.
					++this.lastVisitedRow;
				}

				// Help GC along
				tempfilterList.Clear();
			}
		}

		public void PopulateFilterWithAllElements() {
		}
	}
}
