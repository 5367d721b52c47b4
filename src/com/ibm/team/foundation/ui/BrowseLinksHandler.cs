namespace com.ibm.team.foundation.ui {
	/// <summary>
	/// Forwards link clicks to whatever page is current, and CurrentPage can be swapped at run
	/// time.
	/// </summary>
	public class BrowseLinksHandler{

		public BrowseLinksHandler( ISharedPageControl pageControl ) {
			this.CurrentPage = pageControl;
		}

		public ISharedPageControl CurrentPage {
			get;
			set;
		}

		//first level link routing events
		public void OnClickFirstLevelLink() {
			CurrentPage.OnClickFirstLevelLink();
		}

		//second level link routing events
		public void OnClickSecondLevelLink() {
			CurrentPage.OnClickSecondLevelLink();
		}

		//third level link routing events
		public void OnClickThirdLevelLink() {
			CurrentPage.OnClickThirdLevelLink();
		}
	}
}
