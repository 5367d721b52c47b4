/*
 * Component node in a component hierarchy. It extends the component working copy with a
 * subcomponent list, a parent link and hierarchy flags read from a ComponentHierarchyDTO. Each
 * flag and the ancestor path fall back to false or null when no DTO was given.
 * UpdatePropertiesUsingMasterCopy copies owner id, name and visibility from another copy, and
 * equality is keyed on ItemId plus BaselineId.
 */
namespace com.ibm.team.scm.common
{
    using System.Collections.Generic;
    using filesystem.rest.client.core;
    using repository.common;

    public class HierarchicalComponentWorkingCopy : ComponentWorkingCopy, IHierarchicalComponentWorkingCopy
    {
        private readonly ComponentHierarchyDTO hierarchyDto;

        public List<IHierarchicalComponentWorkingCopy> Subcomponents { get; private set; }

        public HierarchicalComponentWorkingCopy fHierarchy { get; set; }

        public IHierarchicalComponentWorkingCopy ParentComponent { get; set; }

        public IHierarchicalWorkingCopy ParentItem { get { return this.ParentComponent; } }

        public bool BranchContainsCycles
        {
            get
            {
                return this.hierarchyDto != null ? this.hierarchyDto.BranchContainsCycles : false;
            }
        }

        public bool IsAccessible
        {
            get
            {
                // With no DTO the component reports as not accessible, unlike the baseline node,
                // which defaults to accessible.
                return this.hierarchyDto != null ? this.hierarchyDto.Accessible : false;
            }
        }

        public bool InCycle
        {
            get
            {
                return this.hierarchyDto != null ? this.hierarchyDto.InCycle : false;
            }
        }

        public bool InWorkspace
        {
            get
            {
                return this.hierarchyDto != null ? this.hierarchyDto.InWorkspace : false;
            }
        }

        public string[] AncestorPath
        {
            get
            {
                return this.hierarchyDto != null ? this.hierarchyDto.AncestorPath : null;
            }
        }

        public HierarchicalComponentWorkingCopy(
            string componentId,
            string componentName,
            Workspace workspace,
            ITeamRepository repository,
            string ownerId,
            int baselineId,
            string baselineName,
            bool isAtBaseline,
            SourceArtifactVisibility visibility,
            List<IHierarchicalComponentWorkingCopy> subComponents,
            ComponentHierarchyDTO hierarchyDto)
            : base(
              componentId,
              componentName,
              workspace,
              repository,
              ownerId,
              baselineId,
              baselineName,
              isAtBaseline,
              visibility)
        {
            this.Subcomponents = subComponents;
            this.hierarchyDto = hierarchyDto;
        }

        public bool HasSubcomponents
        {
            get
            {
                return this.Subcomponents != null && this.Subcomponents.Count > 0;
            }
        }

        /// <summary>
        /// SetName rebuilds the display names and SetVisibility rebuilds the visibility text, so
        /// both show the master copy's values. OwnerId is copied too but plays no part in those
        /// names.
        /// </summary>
        public void UpdatePropertiesUsingMasterCopy(ComponentWorkingCopy masterCopy)
        {
            this.OwnerId = masterCopy.OwnerId;
            base.SetName(masterCopy.Name);
            base.SetVisibility(masterCopy.SourceArtifactVisibility);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HierarchicalComponentWorkingCopy))
            {
                return false;
            }

            HierarchicalComponentWorkingCopy x = obj as HierarchicalComponentWorkingCopy;
            // Equal only with the same ItemId and BaselineId. So the same component at two
            // baselines, or at a baseline and at current (0), stays distinct.
            return this.ItemId.Equals(x.ItemId) && this.BaselineId == x.BaselineId;
        }

        public override int GetHashCode()
        {
            // Example: BaselineId 3 gives 21 times the ItemId hash, and a BaselineId of 0 or less
            // gives 7 times it. Overflow wraps in unchecked int arithmetic and still yields a
            // usable hash.
            int hashCode = (this.BaselineId > 0) ? (7 * this.BaselineId) : 7;
            hashCode *= this.ItemId.GetHashCode();
            return hashCode;
        }
    }
}
