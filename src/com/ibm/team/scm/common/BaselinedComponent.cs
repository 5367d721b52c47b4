namespace com.ibm.team.scm.common
{
    using repository;
    using filesystem.rest.client.core;

    /// <summary>
    /// This class is basically a UI helper class in the framework currently used for the Baseline Diff action.
    /// It has a baseline and a component and is used in the UI to show the baseline a component has been
    /// changed to. There is a serach dialog searching on baseline and a back ref search
    /// to find the components for this baseline. The components are displayed automaticaly in the UI.
    /// Whenenever the user selects one of the components in the UI this class is used. 
    /// </summary>
    public class BaselinedComponent
    {
        /// <summary>
        /// Only one of Baseline and HierarchyDto is set, depending on which constructor ran.
        /// </summary>
        private BaselineDTO Baseline { get; set; }

        private BaselineHierarchyDTO HierarchyDto { get; set; }

        public string ComponentId { get; set; }

        public string ComponentName { get; set; }

        /// <summary>
        /// The component must not be null; its id and name are copied here and do not follow later
        /// changes.
        /// </summary>
        public BaselinedComponent(
            BaselineDTO baseline,
            Component component) 
        {
            this.Baseline = baseline;
            this.ComponentId = component.ItemId;
            this.ComponentName = component.Name;
        }

        public BaselinedComponent(
            BaselineDTO baseline,
            string componentId,
            string componentName) 
        {
            this.Baseline = baseline;
            this.ComponentId = componentId;
            this.ComponentName = componentName;
        }

        /// <summary>
        /// The DTO must not be null. The baseline details are read from it on demand.
        /// </summary>
        public BaselinedComponent(BaselineHierarchyDTO baselineHierarchyDto)
        {
            this.HierarchyDto = baselineHierarchyDto;
            this.ComponentId = baselineHierarchyDto.ComponentItemId;
            this.ComponentName = baselineHierarchyDto.ComponentName;
        }

        /// <summary>
        /// The baseline getters prefer the BaselineDTO and fall back to the hierarchy DTO. They
        /// return null when neither is set.
        /// </summary>
        public string BaselineItemId
        {
            get
            {
                if (this.Baseline != null)
                {
                    return this.Baseline.ItemId;
                }
                if (this.HierarchyDto != null)
                {
                    return this.HierarchyDto.ItemId;
                }
                return null;
            }
        }

        public int BaselineId
        {
            get
            {
                if (this.Baseline != null)
                {
                    return this.Baseline.Id;
                }
                if (this.HierarchyDto != null)
                {
                    return this.HierarchyDto.Id;
                }
                // With neither source set, the id is 0, the same value ComponentWorkingCopy uses
                // for a component at current.
                return 0;
            }
        }

        public string BaselineName
        {
            get
            {
                if (this.Baseline != null)
                {
                    return this.Baseline.Name;
                }
                if (this.HierarchyDto != null)
                {
                    return this.HierarchyDto.Name;
                }
                return null;
            }
        }

        public string RepositoryUrl
        {
            get
            {
                if (this.Baseline != null)
                {
                    return this.Baseline.RepositoryURL;
                }
                if (this.HierarchyDto != null)
                {
                    return this.HierarchyDto.RepositoryURL;
                }
                return null;
            }
        }
    }
}
