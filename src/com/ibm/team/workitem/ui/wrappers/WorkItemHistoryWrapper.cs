using System;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// A work item of the work item history (recently opened) or the current work: the work item's
    /// ids and summary, its web location, when it was last accessed, and the state, type and
    /// resolution shown with it.
    /// </summary>
    public class WorkItemHistoryWrapper : WorkItemDisplayWrapper
    {
        public WorkItemHistoryWrapper(string repositoryUrl, string itemId, string summary, int id, string workItemLocation, string timeStamp)
            : base(repositoryUrl, itemId, summary, id)
        {
            ItemId = itemId;
            Id = id;
            WorkItemLocation = workItemLocation;
            // An entry without a stamp counts as accessed now.
            TimeStamp = timeStamp ?? DateTime.UtcNow.ToBinary().ToString();
        }

        public WorkItemHistoryWrapper(string repositoryUrl, string itemId, string summary, string workItemLocation, int id)
            : this(repositoryUrl, itemId, summary, id, workItemLocation, null)
        {
        }

        public WorkItemHistoryWrapper(string repositoryUrl, string itemId, string summary, int id, ITeamRepository repository)
            : this(repositoryUrl, itemId, summary, id, null, null)
        {
            Repository = repository;
        }

        public WorkItemHistoryWrapper(string itemId, string summary, int id, ITeamRepository repository)
            : this(repository.ConnectionInfo.RepositoryURI, itemId, summary, id, repository)
        {
        }

        /// <summary>
        /// The item id (UUID) of the work item.
        /// </summary>
        public string ItemId { get; private set; }

        /// <summary>
        /// The number of the work item.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The web address of the work item.
        /// </summary>
        public string WorkItemLocation { get; set; }

        /// <summary>
        /// When the work item was last accessed: the text of a UTC DateTime.ToBinary value.
        /// </summary>
        public string TimeStamp { get; set; }

        public ITeamRepository Repository { get; private set; }

        public string ProjectAreaItemId { get; set; }

        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public string OwnerItemId { get; set; }

        public State State { get; set; }

        public WorkItemType Type { get; set; }

        public Resolution Resolution { get; set; }
    }
}
