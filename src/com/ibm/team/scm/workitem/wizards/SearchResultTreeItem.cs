/*
 * Declares two TreeItem subclasses with no added members; each constructor only passes name, icon,
 * parent, nullable tick state and handle through to the base.
 */
using System;

using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.workitem.wizards
{
	public class SourceWorkItemTreeItem : TreeItem
	{
		public SourceWorkItemTreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, object handle)
			: base(name, icon, parent, isTicked, handle)
		{
		}
	}

	public class SourceChangesetTreeItem : TreeItem
	{
		public SourceChangesetTreeItem(string name, Uri icon, TreeItem parent, bool? isTicked, object handle) : base(name, icon, parent, isTicked, handle)
		{
		}
	}

}
