using System.Collections.Generic;
using System.Linq;

using com.ibm.team.filesystem.rest.client.core;

using com.ibm.team.repository.common;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Builds HierarchicalBaselineWorkingCopy trees from baseline DTOs and flattens them again.
    /// </summary>
    public class BaselineHierarchyUtil
    {
        /// <summary>
        /// Factory method for creating a working copy of a baseline, when a hiearchy is available.
        /// </summary>
        /// <param name="repository">The repository to use for the working copy. Normally this would be the current working repo</param>
        /// <param name="baselineDto">BaselineDTO that we want to create our working copy of</param>
        public static HierarchicalBaselineWorkingCopy CreateBaselineHierarchy(ITeamRepository repository, BaselineDTO baselineDto)
        {
            // Without a hierarchy the result is a single node with no sub-baselines and no parent.
            if (baselineDto.Hierarchy != null)
            {
                // Baseline has a Hierarchy so create the Base Baselinne recursively
                return RecursivelyCreateBaselinesHierarchy(repository, baselineDto.Hierarchy);
            }
            else
            {
                // create the single baseline object without the Hierarchy
                return CreateWorkingCopyFromDto(repository, baselineDto);
                
            }
        }

        /// <summary>
        /// Creates the working copy hierarchy of each baseline DTO, in the order of the DTOs.
        /// </summary>
        public static List<HierarchicalBaselineWorkingCopy> CreateBaselineHierarchy(ITeamRepository repository, BaselineDTO[] baselineDtos)
        {
            return baselineDtos.Select(baselineDto => CreateBaselineHierarchy(repository, baselineDto)).ToList();
        }

        /// <summary>
        /// Method to return a flat list of all of the child (less root) baselines in our hierarchy object.
        /// </summary>
        /// <param name="parent">parent baseline of the hierarchy</param>
        /// <returns>List of all of the children baselines</returns>
        public static List<HierarchicalBaselineWorkingCopy> GetAllChildBaselines(HierarchicalBaselineWorkingCopy parent)
        {
            // Always returns a new list, which is empty when there are no children, never null.
            if (parent.HasChildBaselines)
            {
                List<HierarchicalBaselineWorkingCopy> children = new List<HierarchicalBaselineWorkingCopy>();
                GetAllChildBaselines(parent, children);
                return children;
            }

            return new List<HierarchicalBaselineWorkingCopy>(0);
        }

        /// <summary>
        /// Private recursive method for collecting the child baselines of a parent baseline.
        /// </summary>
        private static void GetAllChildBaselines(HierarchicalBaselineWorkingCopy parent, List<HierarchicalBaselineWorkingCopy> children)
        {
            if (parent.HasChildBaselines)
            {
                foreach (HierarchicalBaselineWorkingCopy child in parent.SubBaselines)
                {
                    if (child.HasChildBaselines)
                    {
                        GetAllChildBaselines(child, children);
                    }
                    children.Add(child);
                }
            }
        }

        /// <summary>
        /// Private helper method for recursively creating the baselines for us in our hierarchy.
        /// </summary>
        private static HierarchicalBaselineWorkingCopy RecursivelyCreateBaselinesHierarchy(ITeamRepository repository, BaselineHierarchyDTO hierarchy)
        {
            // The parent node is created first so each child can point back to it through
            // ParentBaseline.
            HierarchicalBaselineWorkingCopy workingCopy = CreateWorkingCopyFromDto(repository, hierarchy);

            // A null or empty Subbaselines array leaves SubBaselines unset rather than setting an
            // empty list.
            if (hierarchy.Subbaselines != null && hierarchy.Subbaselines.Length > 0)
            {
                
                BaselineHierarchyDTO[] subBaselinesDtos = hierarchy.Subbaselines;
                List<HierarchicalBaselineWorkingCopy> baselinesList = new List<HierarchicalBaselineWorkingCopy>(subBaselinesDtos.Length);

                foreach (BaselineHierarchyDTO subBaselineDto in subBaselinesDtos)
                {
                    HierarchicalBaselineWorkingCopy baselineWorkingCopy = RecursivelyCreateBaselinesHierarchy(repository, subBaselineDto);
                    baselineWorkingCopy.ParentBaseline = workingCopy;
                    baselinesList.Add(baselineWorkingCopy);
                }

                workingCopy.SubBaselines = baselinesList;
            }

            return workingCopy;
        }

        /// <summary>
        /// This method creates a HierarchicalBaselineWorkingCopy from a BaselineHierarchyDTO by setting the values
        /// appropriately
        /// </summary>
        private static HierarchicalBaselineWorkingCopy CreateWorkingCopyFromDto(ITeamRepository repository, BaselineHierarchyDTO hierarchyDto)
        {
            string baselineName = hierarchyDto.Name;

            // DTO returns a null name when baseline is inaccessible (E.g., if shared to a wider audience cannot see shared content)
            if (!hierarchyDto.Accessible && (hierarchyDto.Name == null))
            {
                baselineName = string.Format(SCMUILibraryResources.InaccessibleBaseline, hierarchyDto.ItemId);
            }

            HierarchicalBaselineWorkingCopy workingCopy = new HierarchicalBaselineWorkingCopy();
            workingCopy.BaselineName = baselineName;
            workingCopy.ComponentId = hierarchyDto.ComponentItemId;
            workingCopy.ComponentName = hierarchyDto.ComponentName;
            workingCopy.ItemId = hierarchyDto.ItemId;
            workingCopy.Id = hierarchyDto.Id.ToString();
            workingCopy.Handle = hierarchyDto;
            workingCopy.Accessible = hierarchyDto.Accessible;
            workingCopy.Repository = repository;

            return workingCopy;
        }

        /// <summary>
        /// This method is for creating an instance of HierarchicalBaselineWorkingCopy from a BaselineDTO when
        /// we don't have a hierarchy available
        /// </summary>
        /// <param name="repository">The ITeamRepository object this baseline exists in. This will usually be the current working repo</param>
        /// <param name="baselineDto">The actual BaselineDTO that we will gather our data from</param>
        /// <returns>a HierarchicalBaselineWorkingCopy instance</returns>
        private static HierarchicalBaselineWorkingCopy CreateWorkingCopyFromDto(ITeamRepository repository, BaselineDTO baselineDto)
        {
            HierarchicalBaselineWorkingCopy workingCopy = new HierarchicalBaselineWorkingCopy();
            workingCopy.BaselineName = baselineDto.Name;
            workingCopy.ComponentId = baselineDto.ComponentItemId;
            workingCopy.ComponentName = baselineDto.ComponentName;
            workingCopy.ItemId = baselineDto.ItemId;
            workingCopy.Id = baselineDto.Id.ToString();
            workingCopy.Handle = baselineDto;
            workingCopy.Repository = repository;

            return workingCopy;
        }
    }
}
