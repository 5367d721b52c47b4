using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {
	/// <summary>
	/// 
	/// This class is an event arg used for the ChangeComponentAccessOperation class.
	/// It is responsible for passing data from the menu/context menu to the actual operation.
	/// 
	/// </summary>
	public class ChangeComponentAccessOperationEventArgs : EventArgs {

		public readonly ITeamRepository repository;
		public readonly ComponentWorkingCopy component;
		public string newVisibility;
		public string newDefersToItemId;

		public ChangeComponentAccessOperationEventArgs(
			ITeamRepository repository,
			ComponentWorkingCopy component,
			string newVisibility,
			string newDefersToItemId) {
			
			this.repository = repository;
			this.component = component;
			this.newVisibility = newVisibility;
			this.newDefersToItemId = newDefersToItemId;
		}
	}
}
