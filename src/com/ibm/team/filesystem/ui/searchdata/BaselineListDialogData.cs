/*
 * Wraps one baseline DTO as a list entry and builds its label from the baseline's id, its name and
 * a date label for its creation time, using a resource format string. A null DTO gives the pending
 * text instead.
 */
using System.ComponentModel;
using System.Windows.Media;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.search.data;
using Brushes = System.Windows.Media.Brushes;
using Colors = System.Windows.Media.Colors;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class BaselineListDialogData
    {
        private readonly BaselineDTO baselineDTO;

        public BaselineListDialogData(BaselineDTO baselineDTO) {
            this.baselineDTO = baselineDTO;
        }

        public BaselineDTO Baseline
        {
            get { return baselineDTO; }
        }

        public string DisplayName {
            get {
                // A null DTO stands for an entry not yet filled in, so the label falls back to the
                // pending resource text rather than reading fields that are not there.
                if (baselineDTO != null) {
                    string label = DateLabelProvider.GetDateLabelFromTimeStamp(baselineDTO.CreationDate);
                    return string.Format(FilesystemUILibraryResources.BaselineListDialogDisplayName, baselineDTO.Id, baselineDTO.Name, label);
                } else {
                    return FilesystemUILibraryResources.Pending;
                }
            }
        }
    }


    
}
