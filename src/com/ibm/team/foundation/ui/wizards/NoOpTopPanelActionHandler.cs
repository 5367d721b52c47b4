namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// Placeholder handler for when no top panel action is supplied; a link click does nothing.
    /// </summary>
    internal class NoOpTopPanelActionHandler : ITopPanelAction
    {
        public void OnHyperLinkClick()
        {
            // this method intentionally left blank
        }
    }
}
