namespace com.ibm.team.scm.common
{
    using System.Collections.Generic;
    using repository;
    using repository.common;

    /// <summary>
    /// This class describes a baseline set that exists on the server.
    /// </summary>
    public class BaselineSetWorkingCopy
    {
        /// <summary>
        ///  User visible name of the baseline set
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  Repository wide unique id of the baseline set
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        ///  Workspace the baseline set belongs to
        /// </summary>
        public Workspace Owner { get; set; }

        /// <summary>
        ///  Repository where the baseline set lives
        /// </summary>
        public ITeamRepository Repository { get; set; }

        /// <summary>
        /// List of baselines in this baseline set
        /// </summary>
        public List<BaselineWorkingCopy> Baselines
        {
            // Returns the live list, so changes made by callers are visible to every holder of
            // this object.
            get
            {
                return this.baselines;
            }
        }

        /// <summary>
        /// Created once and exposed without a setter, so callers add and remove items in place and
        /// never replace the list.
        /// </summary>
        private List<BaselineWorkingCopy> baselines = new List<BaselineWorkingCopy>();

        /// <summary>
        /// Only stores references. The baseline list starts empty.
        /// </summary>
        public BaselineSetWorkingCopy(
            string baselineSetId,
            string baselineSetName,
            Workspace workspace,
            ITeamRepository repository) 
        {
            this.Owner = workspace;
            this.Repository = repository;
            this.Name = baselineSetName;
            this.ItemId = baselineSetId;
        }
    }
}
