/*
 * Declares a parameterless click callback and a four-level severity scale.
 */
namespace com.ibm.team.foundation.core.data
{
    public delegate void ClickHandler();

    public enum Severity
    {
        ERROR,
        WARNING,
        SUCCESS,
        INFO
    }
}
