namespace com.ibm.team.build.ui {
	#region CaptionArgs 
	///<summary>Class used to pass the string in caption event </summary>
    public class CaptionArgs : System.EventArgs {
		#region Constructor
		///<summary>Contructor for CaptionArgs</summary>
		///<param name="input">String which has to displayed</param>
		public CaptionArgs(string input) {
			this.input = input;
		}
		#endregion
		#region properties
		///<summary>property for string which has to displayed</summary>
		public string Input {
			get { return this.input; }
		}
		#endregion
		private string input;
	}
	#endregion
	///<summary>This class is responsible to create the tool window which is shown as the 'Build Results' Tool Pane.</summary>
	[System.Runtime.InteropServices.Guid("5b15e747-d4fa-45d4-a21a-60ceb6835278")]
	public class BuildToolWindow :com.ibm.team.foundation.ui.wpf.WpfToolWindowPane {
		#region Constructor
		///<summary>Constructor for the Build Tool window</summary>
		public BuildToolWindow():base(null) {
			// The initial caption comes from the resource; any later CaptionSet event from the
			// list view replaces it, so this is only the title shown until the list reports one.
			this.Caption = com.ibm.team.build.resources.BuildUIResources.ToolWindowTitle;
			// The bitmap index selects an image within the bitmap resource numbered here.
			this.BitmapResourceID = 301;
			this.BitmapIndex = 1;
			this.buildResultListView = new BuildResultsListView();
			// Subscribe before assigning Content so no caption raised by the list is missed once
			// it is shown.
			this.buildResultListView.CaptionSet+=new System.EventHandler<CaptionArgs>(buildResultViewControl_CaptionSet);
			this.Content = this.buildResultListView;
		}
		#endregion
		#region properties
		///<summary>property for the build results list view shown in the tool window. </summary>
		public BuildResultsListView UserControl {
			get { return this.buildResultListView; }
		}
		#endregion
		/// <summary>
		/// Copies the event text straight into the pane caption; the last event raised wins.
		/// </summary>
		private void buildResultViewControl_CaptionSet(object sender, CaptionArgs e) {
			this.Caption =e.Input;
		}
		private System.Windows.Forms.Integration.ElementHost host;
		private BuildResultsListView buildResultListView;
	}
}
