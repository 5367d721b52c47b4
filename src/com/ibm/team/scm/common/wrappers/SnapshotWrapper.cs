/*
 * Holds a snapshot's identity, comment, baseline item IDs, creator and dates along with the
 * workspace wrapper it belongs to. It can be built from a BaselineSetDTO, from an ScmSnapshot,
 * from separate values, or copied from another wrapper. Only the BaselineSetDTO constructor checks
 * its arguments. It is also the only one that turns raw timestamps into date labels; the others
 * store the date strings as given.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.common.wrappers {

	public class SnapshotWrapper : Wrapper {
		private readonly string repositoryURL;
		private readonly string repositoryId;
		private readonly WorkspaceWrapper workspaceWrapper;
		private readonly string itemId;
		private readonly string name;
		private readonly string comment;
		private readonly string[] baselineItemIds;
		private readonly string creatorItemId;
		private readonly string creationDate;
		private readonly string modifiedDate;
		private readonly string ownerworkspaceItemId;

        /// <summary>
        /// Rejects a null or empty repository URL or item ID, and a null workspace wrapper, DTO or
        /// name; comment may be null. The repository ID is read from the DTO.
        /// </summary>
        public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, string itemId, string name, string comment, BaselineSetDTO describingDTO) {
			AssertNotNullOrEmpty("repositoryURL", repositoryURL);
			AssertNotNull("workspaceWrapper", workspaceWrapper);
			AssertNotNull("DescribingDTO", describingDTO);
			AssertNotNullOrEmpty("itemId", itemId);
			AssertNotNull("name", name);

			this.repositoryURL = repositoryURL; 
			this.workspaceWrapper = workspaceWrapper;
			this.itemId = itemId;
			this.name = name;
			this.comment = comment;
			this.repositoryId = describingDTO.RepositoryId;
			this.baselineItemIds = describingDTO.BaselineItemIds;
			this.creatorItemId = describingDTO.CreatorContributorItemId;
			// CreationDate and ModificationDate therefore hold formatted labels for this
			// constructor, not the DTO's raw timestamps.
			this.creationDate = DateLabelProvider.GetDateLabelFromTimeStamp(describingDTO.CreationDate);
			this.modifiedDate = DateLabelProvider.GetDateLabelFromTimeStamp(describingDTO.ModifiedDate);
			this.ownerworkspaceItemId = describingDTO.OwnerWorkspaceItemId;
		}
		
		/// <summary>
		/// No arguments are checked here. The creator and owner IDs are read through Creator and
		/// Owner, so the ScmSnapshot needs both set.
		/// </summary>
		public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, ScmSnapshot describingDTO) {
			this.repositoryURL = repositoryURL; 
			this.workspaceWrapper = workspaceWrapper;
			this.itemId = describingDTO.ItemId;
			this.name = describingDTO.Name;
			this.comment = describingDTO.Comment;
			this.baselineItemIds = describingDTO.BaselineItemIds;
			this.creatorItemId = describingDTO.Creator.ItemId;
			this.creationDate = describingDTO.CreationDate;
			this.modifiedDate = describingDTO.ModificationDate;
			this.ownerworkspaceItemId = describingDTO.Owner.ItemId;
		}
		
		public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, string itemId, string name, string comment, string[] baselineItemIds, string cretorItemId, string modifierItemId, string creationDate, string modificationDate, string workspaceId) {
			this.repositoryURL = repositoryURL; 
			this.workspaceWrapper = workspaceWrapper;
			this.itemId = itemId;
			this.name = name;
			this.comment = comment;
			this.baselineItemIds = baselineItemIds;
			this.creatorItemId = cretorItemId;
			this.creationDate = creationDate;
			this.modifiedDate = modificationDate;
			this.ownerworkspaceItemId = workspaceId;
		}

        public override string RepositoryURL {
            get { return repositoryURL; }
        }

        public WorkspaceWrapper WorkspaceWrapper {
            get { return workspaceWrapper; }
        }

        /// <summary>
        /// Read from the workspace wrapper on each call, so it needs a non-null WorkspaceWrapper,
        /// which only the BaselineSetDTO constructor enforces.
        /// </summary>
        public string WorkspaceID {
            get { return workspaceWrapper.ItemId; }
        }

        public string ItemId {
            get { return itemId; }
        }

        public string Name {
            get { return name; }
        }

        public string Comment {
            get { return comment; }
        }

        public string[] BaselineIds {
            get { return baselineItemIds; }
        }

        public string CreationDate {
            get {return creationDate; }
        }

         public string ModificationDate {
            get {return modifiedDate; }
         }
       
         public string CreatorItemId {
             get {return creatorItemId; }
         }
       
        /// <summary>
        /// With ten values, this call binds to the ten-parameter constructor below. The workspace
        /// ID passed on is the source's WorkspaceID, read from its workspace wrapper. The baseline
        /// ID array is shared with the source, not copied.
        /// </summary>
        public SnapshotWrapper(SnapshotWrapper wrapper) :
            this(wrapper.repositoryURL, wrapper.workspaceWrapper, wrapper.itemId, wrapper.name, wrapper.comment, wrapper.baselineItemIds, wrapper.creatorItemId, wrapper.creationDate, wrapper.modifiedDate, wrapper.WorkspaceID) {
        }

        /// <summary>
        /// Stores every value exactly as given, with no checks, so null wrappers or empty IDs are
        /// accepted.
        /// </summary>
        public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, string itemId, string name, string comment, string[] baselineItemIds, string creatorItemId, string creationDate, string modificationDate, string workspaceId) {
            this.repositoryURL = repositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.itemId = itemId;
            this.name = name;
            this.comment = comment;
            this.baselineItemIds = baselineItemIds;
            this.creatorItemId = creatorItemId;
            this.creationDate = creationDate;
            this.modifiedDate = modificationDate;
            this.ownerworkspaceItemId = workspaceId;
        }
    }
}
