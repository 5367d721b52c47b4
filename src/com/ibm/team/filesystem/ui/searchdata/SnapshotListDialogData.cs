/*
 * Wraps one snapshot (baseline set) DTO as a list entry. Its label combines the snapshot name with
 * a date label for the creation time, using a resource format string.
 */
using System.ComponentModel;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class SnapshotListDialogData
    {
        private readonly BaselineSetDTO baselineSetDTO;

        public SnapshotListDialogData(BaselineSetDTO baselineSetDTO)
        {
            this.baselineSetDTO = baselineSetDTO;
        }

        public BaselineSetDTO BaselineSet
        {
            get { return baselineSetDTO; }
        }

        public string DisplayName
        {
            get
            {
                // Unlike the baseline entry there is no fallback here, so the DTO must be non-null
                // before DisplayName is read.
                string label = DateLabelProvider.GetDateLabelFromTimeStamp(baselineSetDTO.CreationDate);
                return string.Format(FilesystemUILibraryResources.SnapshotListDialogDisplayName, 
                    baselineSetDTO.Name, label);
            }
        }
    }
}
