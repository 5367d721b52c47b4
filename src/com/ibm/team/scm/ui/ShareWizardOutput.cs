/*
 * Collects the choices made in the share wizard: the repository, the target component, folder and
 * workspace, names for new ones, the visibility of a new component, existing and new ignore rules,
 * and the share roots. It has no logic of its own. WizardDialogBox exposes it after the wizard
 * returns.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui
{
	public class ShareWizardOutput
	{
		public string DataItem1 { get; set; }
		public string DataItem2 { get; set; }
		public string DataItem3 { get; set; }
		public ITeamRepository Repository { get; set; }
		public com.ibm.team.scm.Component Component { get; set; }
		public com.ibm.team.scm.Folder Folder { get; set; }
		public string NewFolderPath { get; set; }
		public SourceArtifactVisibility NewComponentVisibility { get; set; }
		public com.ibm.team.scm.Workspace Workspace { get; set; }
		public string NewWorkspace { get; set; }
		public com.ibm.team.scm.Workspace SeedWorkspace { get; set; }
		public IgnoreRuleDTO[] ExistingIgnoreRules { get; set; }
		public ParmsJazzIgnoreRule[] NewIgnoreRules { get; set; }
		public IList<string> ShareRoots { get; set; }
	}
}
