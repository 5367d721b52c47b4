namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// Kinds of script providers of an attribute; the names are the type texts the server sends.
    /// </summary>
    public enum ValueProviderType
    {
        validator,
        valueProvider
    }
}
