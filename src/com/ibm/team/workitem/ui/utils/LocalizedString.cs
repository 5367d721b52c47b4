namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// A display name together with its description, as shown in a property grid.
    /// </summary>
    public class LocalizedString
    {
        public LocalizedString(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
