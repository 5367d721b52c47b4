/*
 * Base user control whose repository and sandbox setters do nothing unless a subclass overrides
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui
{
	public class AbstractPendingChangesInitialPage : UserControl
	{
		public virtual void SetRepository(String repositoryURI) { }

		public virtual void SetSandbox(String sandbox) { }
	}
}
