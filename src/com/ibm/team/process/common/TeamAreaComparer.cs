using System;
using System.Collections.Generic;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// Takes two team area working copies for the same team area when they are one instance, or
    /// when they have the same item id in the same project area (see
    /// <see cref="ProjectAreaComparer"/>).
    /// </summary>
    public class TeamAreaComparer : IEqualityComparer<TeamAreaWorkingCopy>
    {
        public bool Equals(TeamAreaWorkingCopy x, TeamAreaWorkingCopy y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return string.Equals(x.ItemId, y.ItemId, StringComparison.Ordinal)
                && new ProjectAreaComparer().Equals(x.Parent, y.Parent);
        }

        public int GetHashCode(TeamAreaWorkingCopy teamArea)
        {
            if (teamArea == null || teamArea.ItemId == null)
                return 0;
            return teamArea.ItemId.GetHashCode();
        }
    }
}
