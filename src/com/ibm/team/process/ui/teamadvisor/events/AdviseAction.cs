namespace com.ibm.team.process.ui.teamadvisor.events
{
    /// <summary>
    /// Team Advisor Action.
    /// </summary>
    /// <param name="repositoryURL">repositoryURL</param>
    /// <param name="xmlData">xmlData</param>
    public delegate void AdviseAction(string repositoryURL, string xmlData);
}
