using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// A team area as the client holds it: the project area it belongs to, its item id, name and
    /// whether it is archived.
    /// </summary>
    public class TeamAreaWorkingCopy
    {
        public TeamAreaWorkingCopy(ProjectAreaWorkingCopy projectArea, string itemId, string name, bool archived)
        {
            this.Parent = projectArea;
            this.ItemId = itemId;
            this.Name = name;
            this.Archived = archived;
        }

        /// <summary>
        /// The project area the team area belongs to, directly or below other team areas.
        /// </summary>
        public ProjectAreaWorkingCopy Parent { get; private set; }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        public bool Archived { get; private set; }

        /// <summary>
        /// The repository of the project area.
        /// </summary>
        public ITeamRepository Repository
        {
            get { return Parent != null ? Parent.Parent : null; }
        }
    }
}
