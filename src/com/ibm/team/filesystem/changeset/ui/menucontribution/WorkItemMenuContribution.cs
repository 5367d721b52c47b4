/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class WorkItemMenuContribution
    {
        public WorkItemMenuContribution() { }
    }
}
