/*
 * Preference-specific exception that passes its message straight to the base exception
 * constructor.
 */
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.foundation.core.preferences
{
    class PreferenceException : TeamFoundationException
    {
        public PreferenceException(string exceptionMessage) : base(exceptionMessage) { }
    }
}
