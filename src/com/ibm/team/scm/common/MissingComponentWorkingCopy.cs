/*
 * Represents, in the component hierarchy, a component known only through its hierarchy data. Its
 * name, id and flags are read straight from the ComponentHierarchyDTO given at construction,
 * alongside the repository and workspace passed in. It is always a leaf, reporting no
 * subcomponents and a null list.
 */
namespace com.ibm.team.scm.common
{
    using System.Collections.Generic;
    using filesystem.rest.client.core;
    using repository.common;

    public class MissingComponentWorkingCopy : IHierarchicalComponentWorkingCopy
    {
        /// <summary>
        /// Must not be null, since the getters read it without a check, unlike the hierarchical
        /// component copy.
        /// </summary>
        private readonly ComponentHierarchyDTO hierarchyDto;

        public string Name
        {
            get
            {
                return this.hierarchyDto.Name;
            }
        }

        public string DisplayName
        {
            get
            {
                // The plain DTO name, without the baseline, lock or owner text that the full
                // component copy builds into its display name.
                return this.hierarchyDto.Name;
            }
        }

        public string ItemId
        {
            get
            {
                return this.hierarchyDto.ComponentItemId;
            }
        }

        public ITeamRepository Repository { get; private set; }

        public Workspace Parent { get; private set; }

        public bool BranchContainsCycles
        {
            get
            {
                return this.hierarchyDto.BranchContainsCycles;
            }
        }

        public bool IsAccessible
        {
            get
            {
                return this.hierarchyDto.Accessible;
            }
        }

        public bool InCycle
        {
            get
            {
                return this.hierarchyDto.InCycle;
            }
        }

        public bool InWorkspace
        {
            get
            {
                return this.hierarchyDto.InWorkspace;
            }
        }

        public string[] AncestorPath
        {
            get
            {
                return this.hierarchyDto.AncestorPath;
            }
        }

        public IHierarchicalComponentWorkingCopy ParentComponent { get; set; }

        public IHierarchicalWorkingCopy ParentItem { get { return this.ParentComponent; } }

        public bool HasSubcomponents
        {
            get
            {
                return false;
            }
        }

        public List<IHierarchicalComponentWorkingCopy> Subcomponents
        {
            get
            {
                // Null rather than an empty list, so callers should test HasSubcomponents before
                // iterating.
                return null;
            }
        }

        public MissingComponentWorkingCopy(ITeamRepository repository, Workspace workspace, ComponentHierarchyDTO hierarchyDto)
        {
            this.Repository = repository;
            this.Parent = workspace;
            this.hierarchyDto = hierarchyDto;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is MissingComponentWorkingCopy))
            {
               return false;
            }

            MissingComponentWorkingCopy x = obj as MissingComponentWorkingCopy;
            // Equal when the ItemIds match and the names match, with two null names counting as
            // equal. GetHashCode uses ItemId alone, which equal objects always share.
            return this.ItemId.Equals(x.ItemId) && ((this.Name == null && x.Name == null) || (this.Name != null && x.Name != null && this.Name.Equals(x.Name)));
        }

        public override int GetHashCode()
        {
            return this.ItemId.GetHashCode();
        }
    }
}
