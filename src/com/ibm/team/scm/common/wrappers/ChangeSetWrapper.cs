/*
 * Keeps one change set's ids, comment, creator, modification date, component and work items, plus
 * an optional ChangeSet item and sync DTO, and turns them into a web link. Both constructors check
 * their arguments with AssertNotNull and AssertNotNullOrEmpty, then hand everything to
 * SetChangeSetWrapperFields, which assigns every field except componentWrapper. The first
 * constructor reads repository, workspace and component data from a given ComponentWrapper; the
 * second takes them as strings and may build one itself. After construction only ChangeSetDTO has
 * a public setter. GetWebURI reads RepositoryURL, ChangeSetId and the workspace id to form the
 * link.
 */
namespace com.ibm.team.scm.common.wrappers {
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using WrapperContext = com.ibm.team.foundation.core.wrappers.WrapperContext;
using System.Collections.Generic;

/// <summary>
/// This class represents a Jazz Changeset. 
/// It contains the ChangeSet object as well as the ids, names and work items
/// that belong to the change set.
/// </summary>
public class ChangeSetWrapper : Wrapper {
		private const string CS_URI_FRG = "resource/itemOid/com.ibm.team.scm.ChangeSet/{1}"; //$NON-NLS-1$
		private const string WS_PARM = "?Workspace={0}"; //$NON-NLS-1$

		/// <summary>
		/// CS_URI1 is for a base URL that already ends in '/', and CS_URI2 adds the slash; in both,
		/// {0} is the base and {1} the change set id.
		/// </summary>
		private const string CS_URI1 = "{0}resource/itemOid/com.ibm.team.scm.ChangeSet/{1}"; //$NON-NLS-1$
		private const string CS_URI2 = "{0}/resource/itemOid/com.ibm.team.scm.ChangeSet/{1}"; //$NON-NLS-1$

		private string changeSetId;
		private string changeSetComment;
		private string creatorName;
		private string creatorId;
		private string lastModificationDate;
		private ChangeSet changeSetItem;

		private string componentId;
		private string componentName;
		public List<WorkItemDataInChangeset> WorkItems { get; private set; }
		private string workspaceId;
		private readonly ComponentWrapper componentWrapper;

		/// <summary>
		/// Reuses the given component wrapper as ComponentWrapper and copies its repository URL,
		/// workspace id, component id and name; changeSetId is asserted non-empty.
		/// </summary>
		public ChangeSetWrapper(ComponentWrapper componentWrapper, string changeSetId, string changeSetComment, string creatorId, string creatorName, string lastDateModified, ChangeSet changeSetItem, WrapperContext context, List<WorkItemDataInChangeset> workItems) {
			AssertNotNull("componentWrapper", componentWrapper); //$NON-NLS-1$
			AssertNotNullOrEmpty("changeSetId", changeSetId); //$NON-NLS-1$
			this.componentWrapper = componentWrapper;
			SetChangeSetWrapperFields(componentWrapper.RepositoryURL, componentWrapper.WorkspaceId, componentWrapper.ComponentId, componentWrapper.ComponentName, changeSetId, changeSetComment, creatorId, creatorName, lastDateModified, changeSetItem, context, workItems);
		}

		public ChangeSetWrapper(string repositoryURL, string workspaceId, string componentId, string componentName, string changeSetId, string changeSetComment, string creatorId, string creatorName, string lastDateModified, ChangeSet changeSetItem, WrapperContext context, List<WorkItemDataInChangeset> workItems) {
			AssertNotNull("repositoryURL", repositoryURL); //$NON-NLS-1$
			AssertNotNullOrEmpty("changeSetId", changeSetId); //$NON-NLS-1$
			componentWrapper = null;
			// A ComponentWrapper is built only when both component id and name are non-empty,
			// because its constructor asserts both. With componentId "C1" and an empty name,
			// ComponentWrapper stays null while ComponentId is still "C1".
			if (!string.IsNullOrEmpty(componentId) && !string.IsNullOrEmpty(componentName)) {
				componentWrapper = new ComponentWrapper(repositoryURL, componentId, componentName, workspaceId, null);
			}
			SetChangeSetWrapperFields(repositoryURL, workspaceId, componentId, componentName, changeSetId, changeSetComment, creatorId, creatorName, lastDateModified, changeSetItem, context, workItems);
		}

		/// <summary>
		/// Single assignment point for both constructors; the work item list and the context are
		/// stored as passed, without null checks.
		/// </summary>
		private void SetChangeSetWrapperFields(string repositoryUri, string workspaceId, string compId, string compName, string changesetId, string changesetComment, string creatorId, string creatorName, string lastDateModified, ChangeSet changesetItem, WrapperContext context, List<WorkItemDataInChangeset> workItems) {
			repositoryURL = repositoryUri;
			this.workspaceId = workspaceId;
			componentId = compId;
			componentName = compName;
			changeSetId = changesetId;
			changeSetComment = changesetComment;
			changeSetItem = changesetItem;
			ContextHint = context;
			this.creatorId = creatorId;
			this.creatorName = creatorName;
			lastModificationDate = lastDateModified;
			WorkItems = workItems;
		}

		private string repositoryURL;
		public override string RepositoryURL {
			get { return repositoryURL; }
		}

		public string WorkspaceId {
			get {
				return workspaceId;
			}
		}

		public string ComponentId {
			get {
				return componentId;
			}
		}

		public string ChangeSetId {
			get {
				return changeSetId;
			}
		}

		public string ChangeSetComment {
			get {
				return changeSetComment;
			}
		}

		public string ComponentName {
			get {
				return componentName;
			}
		}
		
		public string CreatorName {
			get {
				return creatorName;
			}
		}

		public string CreatorId {
			get {
				return creatorId;
			}
		}

		public string LastModificationDate {
			get {
				return lastModificationDate;
			}
		}

		public ChangeSet ChangeSetItem
		{
			get
			{
				return changeSetItem;
			}
		}

		public ComponentWrapper ComponentWrapper
		{
			get
			{
				return componentWrapper;
			}
		}

		/// <summary>
		/// The sync data of the change set, when the wrapper was made from it; null otherwise.
		/// </summary>
		public com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO ChangeSetDTO { get; set; }

		/// <summary>
		/// Example: base "srv/ccm" with id "X1" gives
		/// "srv/ccm/resource/itemOid/com.ibm.team.scm.ChangeSet/X1"; a base of "srv/ccm/" takes
		/// CS_URI1, so no double slash appears.
		/// </summary>
		public string GetWebURI()
		{
			string webLink;
			if (RepositoryURL.EndsWith("/")) {	
				webLink = string.Format(CS_URI1, RepositoryURL, ChangeSetId);
			} else {
				webLink = string.Format(CS_URI2, RepositoryURL, ChangeSetId);
			}
			// The workspace query is appended only for a non-empty workspace id, so "W7" adds
			// "?Workspace=W7"; the ids are inserted without URL encoding.
			if (!string.IsNullOrEmpty(workspaceId)) {
				webLink = webLink + string.Format(WS_PARM, workspaceId);
			}
			return webLink;
		}
}
}
