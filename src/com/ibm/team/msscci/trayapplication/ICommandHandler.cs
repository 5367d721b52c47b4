/*
 * Contract for request handlers: read the request's keys and write reply keys into the same
 * dictionary.
 */
using System.Collections.Generic;

namespace com.ibm.team.msscci.trayapplication
{
    public interface ICommandHandler
    {
        void HandleCommand(IDictionary<string, string> properties);
    }
}
