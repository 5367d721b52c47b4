namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Marks a panel that shows context help, so a help button can be related to it.
    /// </summary>
    public interface IHelpPanel
    {
    }
}
