/*
 * Represents one versioned file within a component, identified by item id, name and an optional
 * state id. Repository and context identifiers are read through the component wrapper. ContextId
 * maps the component's context type to decide whether it returns the baseline, change-history or
 * workspace id. RelativePath comes from the optional describing DTO and depends on that DTO's
 * runtime type.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class FileItemWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string fileItemId;
        /// <summary>
        /// This can be null because the constructor does not check it, unlike the item id and name.
        /// </summary>
        private string fileItemStateId;
        private readonly string name;
        /// <summary>
        /// This is optional and is used only to work out RelativePath, so with no DTO the path is
        /// null.
        /// </summary>
        private readonly Value describingDTO;

        public FileItemWrapper(ComponentWrapper componentWrapper, string fileItemId, string name, string fileItemStateId, Value describingDTO = null)
        {
            // The component and name must be non-null and the item id must be non-empty. An empty
            // name is still accepted.
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNullOrEmpty("fileItemId", fileItemId);
            Wrapper.AssertNotNull("name", name);
            this.fileItemStateId = fileItemStateId;
 
            this.componentWrapper = componentWrapper;
            this.fileItemId = fileItemId;
            this.describingDTO = describingDTO;
            this.name = name;
        }

        public override string RepositoryURL
        {
            get
            {
                return componentWrapper.RepositoryURL;
            }
        }

        public override string WorkspaceId
        {
            get
            {
                return (componentWrapper == null) ? null : componentWrapper.WorkspaceId;
            }
        }

        public string BaselineId
        {
            get
            {
                return (componentWrapper == null) ? null : componentWrapper.BaselineId;
            }
        }

        public string ChangeHistoryId
        {
            get
            {
                return (componentWrapper == null) ? null : componentWrapper.ChangeHistoryId;
            }
        }

        public string ContextTypeId
        {
            get
            {
                return (componentWrapper == null) ? null : componentWrapper.GetContextTypeId();
            }
        }

        /// <summary>
        /// The component's context type id is mapped and compared against three names. For example,
        /// a type that maps to "ChangeHistory" returns ChangeHistoryId. A type that maps to
        /// anything else returns null.
        /// </summary>
        public string ContextId
        {
            get
            {
                if (componentWrapper != null)
                {
                    if (ScmCommonConstants.MapContextTypeId(componentWrapper.GetContextTypeId()) == "Baseline")
                    {
                        return BaselineId;
                    }
                    else if (ScmCommonConstants.MapContextTypeId(componentWrapper.GetContextTypeId()) == "ChangeHistory")
                    {
                        return ChangeHistoryId;
                    }
                    else if (ScmCommonConstants.MapContextTypeId(componentWrapper.GetContextTypeId()) == "Workspace")
                    {
                        return WorkspaceId;
                    }
                }

                return null;
            }
        }
        public string ComponentId
        {
            get
            {
                return (componentWrapper == null) ? null : componentWrapper.ComponentId;
            }
        }

        public override ComponentWrapper ComponentWrapper
        {
            get
            {
                return componentWrapper;
            }
        }

         
        public string FileItemId { get { return fileItemId; } }
        public string FileItemStateId { get { return fileItemStateId; } }
        public string Name { get { return name; } }
        public Value DescribingDTO { get { return describingDTO; } }

        /// <summary>
        /// The local-change DTO type is tested first, so an object that matches both types yields
        /// Path rather than PathHint.
        /// </summary>
        public override string RelativePath
        {
            get
            {
                if (describingDTO is LocalChangeSyncDTO)
                {
                    return ((LocalChangeSyncDTO)describingDTO).Path;
                }
                else if (describingDTO is ChangeSyncDTO)
                {
                    return ((ChangeSyncDTO)describingDTO).PathHint;
                }
                return null;
            }
        }
    }
}
