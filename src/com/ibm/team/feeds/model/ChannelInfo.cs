using System;

namespace com.ibm.team.feeds.model
{
    /// <summary>
    /// Where a feed belongs: the level of the repository structure it was made for, and the
    /// repository (its URI serves as its id), project area and team area it is about.
    /// </summary>
    public class ChannelInfo
    {
        public ChannelInfo()
        {
            Level = Level.DEFAULT;
        }

        public Level Level { get; set; }

        public String RepositoryId { get; set; }

        public String RepositoryName { get; set; }

        public String ProjectAreaId { get; set; }

        public String TeamAreaId { get; set; }

        /// <summary>
        /// A copy that can be changed without changing this one.
        /// </summary>
        public ChannelInfo Clone()
        {
            return (ChannelInfo)MemberwiseClone();
        }

        public override String ToString()
        {
            return Level + " " + RepositoryId
                + (ProjectAreaId != null ? " " + ProjectAreaId : String.Empty)
                + (TeamAreaId != null ? " " + TeamAreaId : String.Empty);
        }
    }
}
