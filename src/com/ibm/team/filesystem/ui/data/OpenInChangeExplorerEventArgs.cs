/*
 * Event data carrying a list of ChangeSetWrapper objects; the constructor stores the given
 * reference as is, null included, and only this class can replace it.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.ui.core;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.data
{
	public class OpenInChangeExplorerEventArgs : EventArgs
	{
        public List<ChangeSetWrapper> ChangeSets { get; private set; }

		public OpenInChangeExplorerEventArgs(List<ChangeSetWrapper> changeSets)
		{
            ChangeSets = changeSets;
		}
	}

}
