using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// A contributor search: the term, the field it is matched against, an optional page, the
    /// contributors to leave out, and the user ids in <c>filterOutUsers</c> left out as well.
    /// Null page values are not sent.
    /// </summary>
    public class ParmsGetContributors : IParameterWrapper
    {
        public string searchTerm;
        public string searchField;
        public int? pageNum;
        public int? pageSize;
        public bool hideAdminGuest;
        public bool hideUnassigned;
        public bool hideArchivedUsers;
        public string filterOutUsers;
    }
}
