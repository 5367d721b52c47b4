using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    /// <summary>
    /// Takes two project area working copies for the same project area when they are one instance,
    /// or when they have the same item id in the same repository (see
    /// <see cref="RepositoryComparer"/>).
    /// </summary>
    public class ProjectAreaComparer : IEqualityComparer<ProjectAreaWorkingCopy>
    {
        public bool Equals(ProjectAreaWorkingCopy x, ProjectAreaWorkingCopy y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.DTO == null || y.DTO == null)
                return false;
            return string.Equals(x.DTO.ItemId, y.DTO.ItemId, StringComparison.Ordinal)
                && new RepositoryComparer().Equals(x.Parent, y.Parent);
        }

        public int GetHashCode(ProjectAreaWorkingCopy projectArea)
        {
            if (projectArea == null || projectArea.DTO == null || projectArea.DTO.ItemId == null)
                return 0;
            return projectArea.DTO.ItemId.GetHashCode();
        }
    }
}
