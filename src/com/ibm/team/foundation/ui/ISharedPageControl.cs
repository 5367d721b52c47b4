using System;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A page of a console that shares its top panel and its trail of links with the page that
    /// hosts it (its ParentControl).
    /// </summary>
    public interface ISharedPageControl
    {
        void MakeVisible();

        void SetTopPanel(String panelTitle, String panelSummary);

        ISharedPageControl ParentControl { get; set; }

        BrowseLinksHandler LinksHandler { get; set; }

        void OnClickFirstLevelLink();

        void OnClickSecondLevelLink();

        void OnClickThirdLevelLink();

        void SetValidationError(String message);

        void ClearValidationError();

        void Cleanup();

        String FirstLevelLink { get; set; }

        String SecondLevelLink { get; set; }

        String ThirdLevelLink { get; set; }

        String FourthLevelLink { get; set; }
    }
}
