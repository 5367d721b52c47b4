/*
 * Supplies a DateTime on request, so callers get the date through an interface.
 */
using System;

namespace com.ibm.team.feeds.model
{
    public interface IDateProvider
    {
        DateTime GetDate();
    }
}
