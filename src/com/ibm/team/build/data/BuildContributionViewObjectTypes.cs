/*
 * Delegates for click callbacks, plus enums for the kind of a URI and for a view object's status,
 * which includes None.
 */
using System;

namespace com.ibm.team.build.data
{
    public delegate void URLClickHandler(Object obj);
    public delegate void ClickHandler();

    public enum URLType
    {
        ContentURI,
        GeneralURI
    }

    public enum BuildContributionViewObjectStatus
    {
        Warning,
        Error,
        Success,
        None
    }
}
