using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// A project or team area known by its item id, and by its type when the caller knows it (the
    /// item type names <see cref="PROJECT_AREA"/> and <see cref="TEAM_AREA"/>).
    /// </summary>
    public class ProcessAreaWorkingCopy
    {
        public const string PROJECT_AREA = "ProjectArea";
        public const string TEAM_AREA = "TeamArea";

        public ProcessAreaWorkingCopy(string itemId, ITeamRepository repository, string type)
        {
            this.ItemId = itemId;
            this.Repository = repository;
            this.Type = type;
        }

        public string ItemId { get; private set; }

        public ITeamRepository Repository { get; private set; }

        /// <summary>
        /// <see cref="PROJECT_AREA"/>, <see cref="TEAM_AREA"/>, or null when it is not known.
        /// </summary>
        public string Type { get; private set; }

        public bool HasTypeInformation
        {
            get { return !string.IsNullOrEmpty(Type); }
        }

        public string Name { get; set; }
    }
}
