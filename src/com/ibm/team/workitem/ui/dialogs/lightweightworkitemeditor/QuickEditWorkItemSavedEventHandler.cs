using System.Collections.Generic;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    /// <summary>
    /// Handles the saving of a work item in the quick edit dialog; gets the work item's item id and
    /// the attribute values that changed, by attribute id.
    /// </summary>
    public delegate void QuickEditWorkItemSavedEventHandler(string workItemItemId, Dictionary<string, object> modifiedAttributes);
}
