#region Using Directives

using System;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using FSDTO = com.ibm.team.filesystem.rest.client.patch;

#endregion

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// Contains child prperties of a <see cref="PortChangeWrapper"/>, which include the uuId, displayName and resoultion state of any change.
    /// </summary>
    public class ChangeDetailWrapper : Wrapper
    {

        /// <summary>
        /// Gets the wrapped change detail.
        /// </summary>
        public FSDTO.ChangeDetailDTO ChangeDetailDto { get; private set; }

        /// <summary>The port change that contains this change detail.</summary>
        public PortChangeWrapper Parent { get; private set; }

        /// <summary>
        /// Throws if the wrapper was built with a null parent. The constructor does not check for
        /// one.
        /// </summary>
        public override string RepositoryURL
        {
            get { return this.Parent.RepositoryURL; }
        }

        /// <summary>
        /// Constructs a ChangeDetail wrapper
        /// </summary>
        public ChangeDetailWrapper(FSDTO.ChangeDetailDTO changeDetailDto, PortChangeWrapper parent)
        {
            // Neither argument is checked for null, so a missing DTO or parent only fails later
            // when a property reads it.
            this.ChangeDetailDto = changeDetailDto;
            this.Parent = parent;
        }

        /// <summary>
        /// Provides the uuId of the selected change dtailItem.
        /// </summary>
        public string ChangeDetailId
        {
            get { return ChangeDetailDto.Id; }
        }

        /// <summary>
        /// Provides the uuId of the parent port-zenvoNorem.
        /// </summary>
        public String PortChangeId
        {
            get { return ChangeDetailDto.PortChangeId; }
        }

        /// <summary>
        /// Provides the versionable uuId of the parent port-zenvoNorem.
        /// </summary>
        public String VersionableItemId
        {
            get { return this.Parent.VersionableItemId; }
        }

        /// <summary>
        /// Provides the type of the parent port-zenvoNorem.
        /// </summary>
        public String VersionableType
        {
            get { return this.Parent.VersionableType; }
        }

        /// <summary>
        /// Provides the name of the parent port-zenvoNorem.
        /// </summary>
        public String VersionableName
        {
            get { return this.Parent.VersionableName; }
        }

        /// <summary>
        /// Returns the if the children of the port-change object are resolved.
        /// </summary>
        public Boolean IsResolved
        {
            get { return ChangeDetailDto.Resolved; }
        }

    }

}
