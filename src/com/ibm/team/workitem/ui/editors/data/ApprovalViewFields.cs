/*
 * Holds one display row for an approval view: either a header row that describes an approval, or a
 * user row for one approver. The constructor that is called decides which kind of row it is. The
 * header constructor fills the type label and due date and clears the user id; the user
 * constructor does the reverse and hides the type header. Derived properties turn the stored
 * values into display text, and give a text-block visibility that is the inverse of the header's.
 */
using System;
using System.Windows;

namespace com.ibm.team.workitem.ui.editors.data
{
    public class ApprovalViewFields
    {
        public int ApprovalId { get; private set; }
        public string UserId { get; private set; }
        public ApprovalType Type { get; private set; }
        public ApprovalViewType FieldType { get; private set; }
        public ApprovalState State { get; private set; }
        public string DueDate { get; private set; }
        public string DisplayName { get; set; }
        public string DisplayTypeName { get; private set; }
        public Visibility IsTypeHeaderVisible { get; private set; }

        /// <summary>
        /// Header-row constructor: the type label comes from the approval type. IsTypeHeaderVisible
        /// is Visible, so IsTextBlockVisible reports Hidden for this row.
        /// </summary>
        public ApprovalViewFields(ApprovalViewType fieldType, ApprovalType approvalType, string headerDisplayName, ApprovalState state, string dueDate, int approvalId)
        {
            this.FieldType = fieldType;
            this.DisplayTypeName = approvalType.Label;
            this.DisplayName = headerDisplayName;
            this.State = state;
            this.Type = approvalType;
            this.DueDate = dueDate;
            this.ApprovalId = approvalId;
            this.UserId = null;
            this.IsTypeHeaderVisible = Visibility.Visible;
        }

        /// <summary>
        /// Approver-row constructor: there is no type label and no due date, and the header is
        /// Hidden, so IsTextBlockVisible reports Visible.
        /// </summary>
        public ApprovalViewFields(ApprovalViewType fieldType, ApprovalType approvalType, string userDisplayName, ApprovalState state, int approvalId, string userId )
        {
            this.FieldType = fieldType;
            this.DisplayTypeName = null;
            this.DisplayName = userDisplayName;
            this.State = state;
            this.Type = approvalType;
            this.DueDate = null;
            this.ApprovalId = approvalId;
            this.UserId = userId;
            this.IsTypeHeaderVisible = Visibility.Hidden;
        }

        public Visibility IsTextBlockVisible
        {
            get
            {
                // Inverts the header visibility: Visible gives Hidden, and both Hidden and
                // Collapsed give Visible.
                return this.IsTypeHeaderVisible.Equals(Visibility.Visible) ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public string DisplayState
        {
            get
            {
                return this.State.Label;
            }
        }

        public string DisplayDueDate
        {
            get
            {
                DateTime date;
                // A due date that does not parse is returned unchanged; this includes the null set
                // by the approver-row constructor. A parsed date is shown as the current culture's
                // short date, then its short time.
                if (!DateTime.TryParse(this.DueDate, out date))
                {
                    return this.DueDate;
                }

                return String.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
            }
        }
    }
}
