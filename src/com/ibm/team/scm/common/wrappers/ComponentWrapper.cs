namespace com.ibm.team.scm.common.wrappers
{
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using Value = com.ibm.team.repository.dtos.Value;
using ScmComponent2 = com.ibm.team.scm.rich.rest.dto.ScmComponent2;

    /// <summary>
    /// This class represents a Jazz Component.
    /// It contains an arbitrary describingDTO as well as the ids and names
    /// needed to identify the component.
    /// </summary>
    public class ComponentWrapper : Wrapper
    {

	    /// <summary>
	    /// Wrap a workspace-relative component.
	    /// </summary>
	    /// <param name="workspaceWrapper">the wrapper for the workspace that contains the component</param>
	    /// <param name="componentName">the component name, not null</param>
	    /// <param name="componentId">the component id</param>
	    public ComponentWrapper(WorkspaceWrapper workspaceWrapper, string componentId, string componentName, Value describingDTO = null)
	    {
		    // The workspace is required because its item id and repository URL are copied into
		    // this wrapper. Component id and name must also be non-empty.
		    AssertNotNull("workspaceWrapper", workspaceWrapper); //$NON-NLS-1$
		    AssertNotNullOrEmpty("componentId", componentId); //$NON-NLS-1$
		    AssertNotNullOrEmpty("componentName", componentName); //$NON-NLS-1$
		    // The workspace id and URL are taken from the workspace wrapper, so this component
		    // reports the same repository as its workspace.
		    workspaceId = workspaceWrapper.ItemId;
		    repositoryURL = workspaceWrapper.RepositoryURL;
		    this.workspaceWrapper = workspaceWrapper;
		    this.componentId = componentId;
		    this.componentName = componentName;
		    this.describingDTO = describingDTO;
	    }

	    /// <summary>
	    /// Wrap a workspace-relative component.
	    /// </summary>
	    /// <param name="workspaceWrapper">the wrapper for the workspace that contains the component</param>
	    /// <param name="componentName">the component name, not null</param>
	    /// <param name="componentId">the component id</param>
	    /// <param name="contextTypeId"> Target context type id to use - 'Workspace' or 'Stream'</param>
	    public ComponentWrapper(WorkspaceWrapper workspaceWrapper, string componentId, string componentName, Value describingDTO, string contextTypeId) : this(workspaceWrapper, componentId, componentName, describingDTO)
	    {
		    // This overrides the "Workspace" default set by the field initializer.
		    this.contextTypeId = contextTypeId;
	    }

	    /// <summary>
	    /// This overload passes a null workspace id, so WorkspaceId and WorkspaceWrapper both stay
	    /// null.
	    /// </summary>
	    public ComponentWrapper(string repositoryURL, string componentId, string componentName, Value describingDTO = null) : this(repositoryURL, componentId, componentName, null, describingDTO) //$NON-NLS-1$
	    {
	    }

	    /// <summary>
	    /// The context item id is kept only when the mapped context type is "Baseline" or
	    /// "ChangeHistory". Any other type drops it, and WorkspaceId stays null.
	    /// </summary>
	    public ComponentWrapper(string repositoryURL, string componentId, string componentName, Value describingDTO, string contextItemId, string contextTypeId) : this(repositoryURL, componentId, componentName, null, describingDTO)
	    {
		    this.contextTypeId = contextTypeId;
		    // The mapping is called again in the else-if, so both tests compare against the mapped
		    // name, not the raw one.
		    if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "Baseline")
		    {
			    baselineId = contextItemId;
		    }
		    else if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "ChangeHistory")
		    {
			    changeHistoryId = contextItemId;
		    }
	    }

	    public ComponentWrapper(string repositoryURL, string componentId, string componentName, string workspaceId, Value describingDTO)
	    {
		    AssertNotNull("repositoryURL", repositoryURL); //$NON-NLS-1$
		    AssertNotNullOrEmpty("componentId", componentId); //$NON-NLS-1$
		    AssertNotNullOrEmpty("componentName", componentName); //$NON-NLS-1$
		    this.workspaceId = workspaceId;
		    this.repositoryURL = repositoryURL;
		    this.componentId = componentId;
		    this.componentName = componentName;
		    this.describingDTO = describingDTO;
	    }

        /// <summary>
        /// The ScmComponent2 is stored as given, with no null check.
        /// </summary>
        public ComponentWrapper(string repositoryURL, string componentId, string componentName, Value describingDTO, ScmComponent2 scmComp) : this(repositoryURL, componentId, componentName, describingDTO)
        {
            this.scmComp = scmComp;
        }

        /// <summary>
        /// Only the URL, id, name, DTO and ScmComponent2 are carried over. The workspace, baseline,
        /// change history and context type of the source are not copied, and the context type falls
        /// back to "Workspace".
        /// </summary>
        public ComponentWrapper(ComponentWrapper wrapper) : this(wrapper.repositoryURL, wrapper.componentId, wrapper.componentName, wrapper.describingDTO, wrapper.scmComp)
        { }

        /// <summary>
        /// A workspace-relative component that a change set adds or removes as a subcomponent.
        /// </summary>
        public ComponentWrapper(WorkspaceWrapper workspaceWrapper, string componentId, string componentName, Value describingDTO, bool inaccessible, bool isSubComponentChange, bool notInWorkspaceOrStream) : this(workspaceWrapper, componentId, componentName, describingDTO)
        {
            IsInaccessible = inaccessible;
            IsSubComponentChange = isSubComponentChange;
            IsNotInWorkspaceOrStream = notInWorkspaceOrStream;
        }

        public ComponentWrapper(string repositoryURL, string componentId, string componentName, Value describingDTO, bool inaccessible) : this(repositoryURL, componentId, componentName, describingDTO)
        {
            IsInaccessible = inaccessible;
        }

        public ComponentWrapper(string repositoryURL, string componentId, string componentName, Value describingDTO, bool inaccessible, string workspaceId) : this(repositoryURL, componentId, componentName, workspaceId, describingDTO)
        {
            IsInaccessible = inaccessible;
        }

        /// <summary>The user may not read the component.</summary>
        public bool IsInaccessible { get; private set; }

        /// <summary>The component stands for a subcomponent added or removed by a change set.</summary>
        public bool IsSubComponentChange { get; private set; }

        /// <summary>The subcomponent is not in the workspace or stream.</summary>
        public bool IsNotInWorkspaceOrStream { get; private set; }

        /// <returns> the underlying ScmComponent2 object from the Rich REST API</returns>
        public ScmComponent2 ScmComponent
        {
            get { return scmComp; }
        }

        private readonly string repositoryURL;
        private readonly WorkspaceWrapper workspaceWrapper;
        private readonly string componentId;
        private readonly string componentName;
        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string WorkspaceId
        {
            get
            {
                return workspaceId;
            }
        }

        public string BaselineId
        {
            get
            {
                return baselineId;
            }
        }
        public string ChangeHistoryId
        {
            get
            {
                return changeHistoryId;
            }
        }

        public WorkspaceWrapper WorkspaceWrapper
        {
            get
            {
                return workspaceWrapper;
            }
        }

        public string GetContextTypeId()
        {
            return contextTypeId;
        }

        public string ComponentId
        {
            get
            {
                return componentId;
            }
        }

        /// <summary>
        /// Return component name
        /// </summary>
        public string ComponentName
        {
            get
            {
                return componentName;
            }
        }

        public Value DescribingDTO
        {
            get { return describingDTO; }
        }

        private readonly Value describingDTO;
        private readonly string workspaceId;
        private readonly string baselineId;
        private readonly string changeHistoryId;
        private readonly ScmComponent2 scmComp;
        /// <summary>
        /// Constructors that do not set a context type report "Workspace".
        /// </summary>
        private readonly string contextTypeId = "Workspace";
    }

}
