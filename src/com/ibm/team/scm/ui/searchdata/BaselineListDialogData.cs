using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.labels;
using scm_resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;



namespace com.ibm.team.scm.ui.searchdata
{
    /// <summary>
    /// a class that encapuslates a baseline DTO for use in the baseline browse dialog
    /// </summary>
    public class BaselineListDialogData
    {
        public BaselineListDialogData(BaselineDTO baselineDTO)
        {
            this.baselineDTO = baselineDTO;
        }

        private readonly BaselineDTO baselineDTO;

        public BaselineDTO Baseline
        {
            get { return baselineDTO; }
        }

        /// <summary>
        /// the display name for the dialog
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A null DTO stands for a baseline not yet loaded and shows the pending text.
                if (baselineDTO != null)
                {
                    string date = DateLabelProvider.GetDateLabelFromTimeStamp(baselineDTO.CreationDate);
                    return string.Format(scm_resources.BaselineListDialogDisplayName, baselineDTO.Id, baselineDTO.Name, date);
                }
                return scm_resources.Pending;
            }
        }

    }
}
