namespace com.ibm.team.process.ui.itemssources
{
    using com.ibm.team.repository;

    /// <summary>
    /// List entry for one client access license of the current user: the list shows its name,
    /// the details pane reads the license type held in Handle.
    /// </summary>
    public class ListBox_CALDetailItem
    {
        private readonly ContributorLicenseTypeDTO handle;

        public ListBox_CALDetailItem(ContributorLicenseTypeDTO handle)
        {
            this.handle = handle;
        }

        public string Name
        {
            get
            {
                return handle.Name;
            }
        }

        public ContributorLicenseTypeDTO Handle
        {
            get
            {
                return handle;
            }
        }
    }
}
