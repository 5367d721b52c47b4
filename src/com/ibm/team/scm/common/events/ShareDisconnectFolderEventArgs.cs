using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used for the Share/Disconnect Folder(s) operation.
	/// It is responsible for passing data from the menu/context menu to the actual operation.
	/// 
	/// </summary>
	public class ShareDisconnectFolderEventArgs : EventArgs {
		
		public string sandbox;
		public readonly List<string> affectedFolders = new List<string>();
		
		public ShareDisconnectFolderEventArgs(string sandbox, List<string> affectedFolders) {
			this.sandbox = sandbox;
			this.affectedFolders.AddRange(affectedFolders);
		}
	}
}
