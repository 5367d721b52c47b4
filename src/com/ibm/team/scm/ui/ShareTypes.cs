namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The kinds of items that can be shared.
    /// </summary>
    public enum ShareTypes
    {
        /// <summary>
        /// The order of members fixes their numeric values.
        /// </summary>
        PROJECT,
        FOLDER,
        FILE,
        CREATE_A_STREAM,
        NegotiateWorkspace,
        Component,
        Files = FILE,
        Folders = FOLDER
    }
}
