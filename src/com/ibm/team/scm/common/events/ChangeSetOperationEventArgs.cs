using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events {
	/// <summary>
	/// 
	/// This class is an event arg used for the ChangeSetOperation class.
	/// It is responsible for passing data from the menu/context menu to the actual operation.
	/// 
	/// </summary>
	public class ChangeSetOperationEventArgs : EventArgs {

		public List<string> ChangeSetIdList { get; private set; }
		public string RepositoryURL { get; private set; }
		public string ContextType { get; private set; }
		public string ContextItemId { get; private set; }

		/// <summary>
		/// Without a context, ContextType and ContextItemId are null.
		/// </summary>
		public ChangeSetOperationEventArgs(string repositoryURL, List<string> changeSetIdList)
			: this(repositoryURL, changeSetIdList, null, null) {
		}

		public ChangeSetOperationEventArgs(string repositoryURL, List<string> changeSetIdList, string contextType, string contextItemId) {
			this.RepositoryURL = repositoryURL;
			this.ChangeSetIdList = changeSetIdList;
			this.ContextType = contextType;
			this.ContextItemId = contextItemId;
		}
	}
}
