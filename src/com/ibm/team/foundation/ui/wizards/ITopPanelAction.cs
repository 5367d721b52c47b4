namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// What happens when the hyperlink of the top panel is clicked.
    /// </summary>
    public interface ITopPanelAction
    {
        void OnHyperLinkClick();
    }
}
