using System;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.client
{
    /// <summary>
    /// A change set of a history with the contributors that created it and added it, and the date
    /// it was added (as the history entry gives it). Creator, AddedBy and DateAdded may be null.
    /// </summary>
    public class ScmChangeSetWithDetails
    {
        public ScmChangeSet ScmChangeSet { get; set; }

        public ScmContributor Creator { get; set; }

        public ScmContributor AddedBy { get; set; }

        public String DateAdded { get; set; }
    }
}
