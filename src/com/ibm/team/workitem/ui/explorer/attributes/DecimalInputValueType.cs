namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// How a decimal text is written: in the current locale or raw (invariant).
    /// </summary>
    public enum DecimalInputValueType
    {
        CURRENT_LOCALE,
        RAW
    }
}
