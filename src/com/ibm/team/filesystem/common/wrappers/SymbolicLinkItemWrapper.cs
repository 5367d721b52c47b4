/*
 * Represents one versioned symbolic link within a component by item id and name, optionally
 * holding the link object and a describing DTO. Repository, workspace and component ids are
 * forwarded from the component. SymlinkStateId prefers the link object's state id over a value set
 * directly. ConvertToFileItemWrapper yields a file item wrapper with the same component, id and
 * name.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class SymbolicLinkItemWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string symlinkItemId;
        /// <summary>
        /// This is read only when no link object is held.
        /// </summary>
        private string symlinkStateId;
        private readonly string name;
        /// <summary>
        /// This is not checked by the constructor, so it may be null.
        /// </summary>
        private readonly SymbolicLink symlink;
        private readonly Value describingDTO;

        /// <summary>
        /// The component and name must be non-null and the link item id non-empty. No state id is
        /// taken here, only through the setter.
        /// </summary>
        public SymbolicLinkItemWrapper(ComponentWrapper componentWrapper, string symlinkItemId, string name, SymbolicLink symlink, Value describingDTO = null)
        {
            Wrapper.AssertNotNull("componentWrapper", componentWrapper);
            Wrapper.AssertNotNullOrEmpty("symlinkItemId", symlinkItemId);
            Wrapper.AssertNotNull("name", name);

            this.componentWrapper = componentWrapper;
            this.symlinkItemId = symlinkItemId;
            this.symlink = symlink;
            this.describingDTO = describingDTO;
            this.name = name;
        }

        /// <summary>
        /// The new wrapper has a null state id and a null DTO, so its RelativePath is null even
        /// when this wrapper has a path.
        /// </summary>
        public FileItemWrapper ConvertToFileItemWrapper()
        {
            FileItemWrapper result = new FileItemWrapper(componentWrapper, symlinkItemId, name, null, null);
            return result;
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
                return componentWrapper.WorkspaceId;
            }
        }

        public string ComponentId
        {
            get
            {
                return componentWrapper.ComponentId;
            }
        }

        public override ComponentWrapper ComponentWrapper
        {
            get
            {
                return componentWrapper;
            }
        }

        public string SymlinkItemId { get { return symlinkItemId; } }

        public string SymlinkStateId
        {
            get
            {
                // With a link object present, its StateId wins and any value set through the
                // setter is ignored. For example, setting "x" while a link is held still returns
                // the link's StateId.
                if (SymLink != null)
                {
                    return SymLink.StateId;
                }
                return symlinkStateId;
            }
            set
            {
                symlinkStateId = value;
            }
        }

        public string Name { get { return name; } }

        public SymbolicLink SymLink { get { return symlink; } }

        public Value DescribingDTO { get { return describingDTO; } }

        /// <summary>
        /// The local-change DTO type is checked before the general change type, so an object
        /// matching both yields Path. No DTO gives null.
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
