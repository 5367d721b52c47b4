using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// A contributor (user) of a repository as the client holds it. Only the item id is fixed;
    /// the other values are filled in from whatever source the caller has.
    /// </summary>
    public class ContributorWorkingCopy
    {
        public ContributorWorkingCopy(string itemId, ITeamRepository repository)
        {
            this.ItemId = itemId;
            this.Repository = repository;
        }

        public string ItemId { get; private set; }

        public ITeamRepository Repository { get; private set; }

        public string UserId { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public bool Archived { get; set; }

        /// <summary>
        /// The project and team areas the contributor belongs to, when they were asked for.
        /// </summary>
        public List<ProcessAreaWorkingCopy> ProcessAreas { get; set; }
    }
}
