/*
 * Wraps one versionable change of a port, together with the current port DTO and an optional file
 * item. The constructor records whether a change was supplied and, if so, wraps each change detail
 * with this object as its parent. The versionable getters return null when no change was supplied
 * and otherwise read the change DTO. The repository URL comes from the file item, when there is
 * one.
 */
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class PortChangeWrapper : Wrapper
    {
        /// <summary>
        /// This is fixed at construction and is true exactly when a non-null change was passed.
        /// Because the DTO setter is private, a true flag means the DTO is non-null.
        /// </summary>
        private readonly bool hasVersionableChange;
        /// <summary>
        /// This stays null when the change has no details or has an empty detail array.
        /// </summary>
        private ChangeDetailWrapper[] changeDetails;

        public FileItemWrapper FileItemWrapper { get; private set; }

        public VersionableChangeDTO VersionableChangeDto { get; private set; }

        /// <summary>
        /// Unlike the file item and change DTO, this can be replaced after construction.
        /// </summary>
        public CurrentPatchDTO CurrentPort { get; set; }

        public override string RepositoryURL
        {
            get
            {
                // This is null when there is no file item, which is always the case after the
                // two-argument constructor.
                return (this.FileItemWrapper == null) ? null : this.FileItemWrapper.RepositoryURL;
            }
        }

        /// <summary>
        /// Chains to the main constructor with no file item.
        /// </summary>
        public PortChangeWrapper(VersionableChangeDTO change, CurrentPatchDTO currentPortDto)
            : this(null, change, currentPortDto)
        {
        }

        public PortChangeWrapper(FileItemWrapper fileItem, VersionableChangeDTO change, CurrentPatchDTO currentPortDto)
        {
            this.FileItemWrapper = fileItem;
            this.VersionableChangeDto = change;
            this.CurrentPort = currentPortDto;
            // The flag must be set before CreateChangeDetailWrapper runs, because that method
            // returns without building anything while the flag is false.
            if (change != null)
            {
                hasVersionableChange = true;
                CreateChangeDetailWrapper();
            }
        }

        /// <summary>
        /// Builds one wrapper per detail DTO, in the same order. For example, three details give an
        /// array of length 3 filled at indexes 0, 1 and 2.
        /// </summary>
        private void CreateChangeDetailWrapper()
        {
            if (hasVersionableChange)
            {
                int index = 0;
                // A null or empty detail list leaves changeDetails null, so ChangeDetails returns
                // null rather than an empty array.
                if (VersionableChangeDto == null || VersionableChangeDto.ChangeDetails == null || VersionableChangeDto.ChangeDetails.Length == 0)
                {
                    return;
                }
                changeDetails = new ChangeDetailWrapper[VersionableChangeDto.ChangeDetails.Length];
                foreach (ChangeDetailDTO changeDetailDTO in VersionableChangeDto.ChangeDetails)
                {
                    changeDetails[index++] = new ChangeDetailWrapper(changeDetailDTO, this);
                }
            }
        }

        public bool HasVersionableChange
        {
            get
            {
                return hasVersionableChange;
            }
        }

        public bool IsResolved
        {
            get
            {
                return VersionableChangeDto.Resolved;
            }
        }

        public string ConfigurationStateId
        {
            get
            {
                // This getter and the ones below return null when no change was supplied;
                // otherwise they pass the DTO's value straight through.
                return (!hasVersionableChange) ? null : VersionableChangeDto.ConfigurationStateId;
            }
        }

        public string VersionableName
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.Name;
            }
        }

        public string VersionableItemId
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.VersionableItemId;
            }
        }


        public string VersionableType
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.VersionableType;
            }
        }

        public ChangeDetailWrapper[] ChangeDetails
        {
            get
            {
                // This returns null in two cases: when no change was supplied, or when the change
                // carried no details.
                return (!hasVersionableChange) ? null : changeDetails;
            }
        }

        public string ChangeType
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.ChangeType;
            }
        }

        public string[] Incidentals
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.Incidentals;
            }
        }

        public string ParentPathHint
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.ParentPathHint;
            }
        }

        public string Kind
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.Kind;
            }
        }

        public string AfterStateId
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.AfterStateId;
            }
        }

        public string BeforeStateId
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.BeforeStateId;
            }
        }

        public string DependsOnId
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.DependsOnId;
            }
        }

        public string[] ChildChanges
        {
            get
            {
                return (!hasVersionableChange) ? null : VersionableChangeDto.ChildChanges;
            }
        }
    }
}
