namespace com.ibm.team.scm.common
{
    using repository;
    using repository.common;

    /// <summary>
    /// This class refers to a baseline on the server side.
    /// </summary>
    public class BaselineWorkingCopy
    {
        /// <summary>
        ///  Repository wide unique id of the baseline.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        ///  User generated id of the baseline.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///  Repository wide refernece to the component that the baseline is associated with.
        /// </summary>
        public string ComponentId { get; set; }

        /// <summary>
        ///  Stream the baseline lives in.
        /// </summary>
        public Workspace Owner { get; set; }

        /// <summary>
        ///  Repository where the baseline lives.
        /// </summary>
        public ITeamRepository Repository { get; set; }
    }
}
