/*
 * Holds one list box entry for a connection source: a display name, fixed at construction and read
 * through Name, paired with an ITeamRepository handle that the Handle setter can replace after
 * construction.
 */
namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;

    public class ListBox_JazzHubConnectionSourceItem
    {
        string name;
        ITeamRepository handle;

        public ListBox_JazzHubConnectionSourceItem(string name, ITeamRepository handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public com.ibm.team.repository.common.ITeamRepository Handle
        {
            get
            {
                return handle;
            }
            set
            {
                handle = value;
            }
        }
    }

}
