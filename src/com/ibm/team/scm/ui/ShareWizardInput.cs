/*
 * Carries the settings handed into the share wizard as plain settable properties with no logic of
 * their own; ShareWizardLauncher reads ReviewIgnores to choose whether the wizard opens on the
 * ignore-review page or the component-selection page.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui
{
	public class ShareWizardInput
	{
		public String Sandbox { get; set; }
		public IList<String> ShareRoots { get; set; }
		public IList<String> SelectedShareRoots { get; set; }
		public IList<Pattern> DefaultIgnoreList { get; set; }
		public bool ReviewIgnores { get; set; }
		public IList<String> SubDirectoriesList { get; set; }
		public Hashtable RootProperties { get; set; }
		public Hashtable ProjectNames { get; set; }
		public bool ShowConnect2PaButton { get; set; }
		public String SetComponentCreateVisibility { get; set; }
		public ShareTypes ShareType { get; set; }
		public bool ShareFolders { get; set; }
		public List<String> SelectedItems { get; set; }
	}
}
