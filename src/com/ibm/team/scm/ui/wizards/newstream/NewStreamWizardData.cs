/*
 * Holds the state shared by the new-stream wizard: target repository and owning area, seed source,
 * name and description, and the component page flag. The lists are created once and exposed
 * without setters, so callers change their contents rather than replace them.
 */
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.wizards.newstream
{
	public class NewStreamWizardData
	{
		public ITeamRepository Repository {get; set;}
		public ITeamRepository SourceRepository { get; set; }

		public ProjectAreaWorkingCopy ProjectArea{get; set;}
		public TeamAreaWorkingCopy TeamArea { get; set; }

		public List<Component> Components {
			get { return components; }
		}

		private List<Component> components = new List<Component>();

		public List<string> SeedBaselineIds
		{
			get { return seedBaselineIds; }
		}

		private List<string> seedBaselineIds = new List<string>();

		public List<Component> ComponentsForSelection {
			get { return componentsForSelection; }
		}

		private List<Component> componentsForSelection = new List<Component>();

		public BaselineSet SeedBaseline { get; set; }
		public Workspace SeedWorkspace { get; set; }

		public string StreamName { get; set; }
		public string StreamDescription { get; set; }

		private bool doesComponentPageExist = false;
		public bool DoesComponentPageExist
		{
			get { return doesComponentPageExist; }
			set { doesComponentPageExist = value; }
		}

		private bool isDuplicating = false;
		public bool IsDuplicating
		{
			get { return isDuplicating; }
			// Setting true also disables the component page; setting false leaves
			// DoesComponentPageExist as it was.
			set
			{
				isDuplicating = value;
				if (isDuplicating)
				{
					//if duplicating, component page doesnt exist
					doesComponentPageExist = false;
				}
			}
		}
	}
}
