using System;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// An entry of a CheckedListSelectionDialog; its ToString gives the label shown.
    /// </summary>
    public interface ICheckedSelectionDialogData
    {
        /// <summary>
        /// The icon shown with the entry.
        /// </summary>
        Uri Icon { get; }
    }
}
