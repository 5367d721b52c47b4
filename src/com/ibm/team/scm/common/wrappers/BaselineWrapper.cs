/*
 * Carries a baseline's identity and data along with the IDs and names of the component, workspace
 * and repository it came from. Component details are copied out of the ComponentWrapper at
 * construction, so later changes to that wrapper are not seen here. CompositeName combines a
 * baseline number with the name, taking the number from the first source that has one.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers {

	public class BaselineWrapper : Wrapper {
		private readonly string baselineItemId;
		private readonly int? baselineId;
		private readonly string name;
		private readonly Baseline baselineItem;
		private readonly Value describingDTO;
		private readonly string componentId;
		private readonly string componentName;
		private readonly string workspaceId;
		private readonly string repositoryURL;
		
		public BaselineWrapper(ComponentWrapper componentWrapper, int? baselineId, string baselineItemId, string name,
				Baseline baselineItem, Value describingDTO)
			{
			AssertNotNull("componentWrapper", componentWrapper);
			// The item ID must be non-empty while the name only needs to be non-null. baselineId,
			// baselineItem and describingDTO may all be null.
			AssertNotNullOrEmpty("baselineItemId", baselineItemId);
			AssertNotNull("name", name);

			this.componentId = componentWrapper.ComponentId;
			this.componentName = componentWrapper.ComponentName;
			this.workspaceId = componentWrapper.WorkspaceId;
			this.repositoryURL = componentWrapper.RepositoryURL;

			this.baselineItemId = baselineItemId;
			this.baselineId = baselineId;
			this.name = name;
			this.baselineItem = baselineItem;
			this.describingDTO = describingDTO;
		}

		public override string RepositoryURL {
			get { return repositoryURL; }
		}
		
		public string WorkspaceId {
			get {return workspaceId;}
		}

		public string ComponentId {
			get { return componentId; }
		}

		public string BaselineItemId {
			get { return baselineItemId; }
		}

		public int? BaselineId {
			get { return baselineId; }
		}

		public string Name {
			get { return name; }
		}

		public string ComponentName {
			get { return componentName; }
		}

		public Baseline BaselineItem {
			get { return baselineItem; }
		}

		public Value DescribingDTO {
			get { return describingDTO; }
		}
		
		
		public string CompositeName {
			get {
				int? _baselineData = GetBaselineNumber();
				return GetCompositeName(_baselineData, name);
			}
		}
		
		/// <summary>
		/// For example, an ID of 12 with the name Release gives "12:Release", while a null ID
		/// returns the name unchanged.
		/// </summary>
		public static string GetCompositeName(int? baselineId, string baselineName) {
			return baselineId == null
				? baselineName
				: string.Format("{0}:{1}", baselineId, baselineName) ;
		}

		/// <summary>
		/// Order matters here. An explicit baselineId wins over the Baseline item's Id, which wins
		/// over either DTO kind. When none of them is present, CompositeName is just the name.
		/// </summary>
		private int? GetBaselineNumber() {
			if (baselineId != null)
				return baselineId.Value;
			else if (baselineItem != null)
				return baselineItem.Id;
			else if (describingDTO is BaselineDTO)
				return ((BaselineDTO)describingDTO).Id;
			else if (describingDTO is BaselineSyncDTO)
				return ((BaselineSyncDTO)describingDTO).BaselineId;
			return null;
		}
	}
}
