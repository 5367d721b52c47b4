using System.Collections.Generic;
using System.ComponentModel;

namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// A folder offered for sharing by the share wizard, with the check box state of its row. The
	/// roots of the wizard input start selected when the input names them as selected (all of
	/// them when it names none).
	/// </summary>
	public class ShareRoot : INotifyPropertyChanged
	{
		private bool isSelected;

		public event PropertyChangedEventHandler PropertyChanged;

		public ShareRoot(string sharePath, bool isSelected)
		{
			this.SharePath = sharePath;
			this.isSelected = isSelected;
		}

		public string SharePath { get; private set; }

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected != value)
				{
					isSelected = value;
					PropertyChangedEventHandler handler = PropertyChanged;
					if (handler != null)
					{
						handler(this, new PropertyChangedEventArgs("IsSelected"));
					}
				}
			}
		}

		public static IList<ShareRoot> CreateShareRoots(ShareWizardInput wizardInput)
		{
			List<ShareRoot> shareRoots = new List<ShareRoot>();
			if (wizardInput.ShareRoots != null)
			{
				foreach (string sharePath in wizardInput.ShareRoots)
				{
					bool selected = wizardInput.SelectedShareRoots == null || wizardInput.SelectedShareRoots.Contains(sharePath);
					shareRoots.Add(new ShareRoot(sharePath, selected));
				}
			}
			return shareRoots;
		}
	}
}
