using System;
using System.Windows;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// An item that can be added to an editable list view.  This
    /// subclasses WorkerThreadObservableCollection just so we can
    /// reuse the code in ExtendableListView to get the drop-down
    /// opening and closing behavior
    /// </summary>
    public class SelectionListItem
        : WorkerThreadObservableCollection<SelectionListItem> {

        //Convenience constructor
        public SelectionListItem(string label, object handle)
            : this(null, null, label, null, null, null, false, null, handle) {
        }

        //Convenience constructor
        public SelectionListItem(string attributeId, string id, string label, Uri iconUrl, bool isNullValue, SelectionListItem parent)
            : this(attributeId, id, label, iconUrl, null, null, isNullValue, parent, null) {
        }

        #region Constructors

        /// <summary>
        /// Main constructor; the shorter constructors pass null for the values they omit and false
        /// for IsNullValue.
        /// </summary>
        public SelectionListItem(string attributeId, string id, string label, Uri iconUrl, Uri overlay, Uri underlay, bool isNullValue, SelectionListItem parent, object handle) {

            // Plain assignments; none of the values are checked, so any of them may be null.
            this.AttributeId = attributeId;
            this.Id = id;
            this.Label = label;
            this.IconUrl = iconUrl;
            this.Overlay = overlay;
            this.Underlay = underlay;
            this.IsNullValue = isNullValue;
            this.Parent = parent;
            this.Handle = handle;

        }

        #endregion

        public string AttributeId { get; set; }
        public string Id { get; set; }
        public string Label { get; set; }
        public Uri IconUrl { get; set; }
        public Uri Overlay { get; set; }
        public Uri Underlay { get; set; }
        public bool IsNullValue { get; set; }
        /// <summary>
        /// Parent is not kept in step with this item's own collection of children; callers keep the
        /// two consistent.
        /// </summary>
        public SelectionListItem Parent { get; set; }
        public object Handle { get; set; }
    }
}
