/*
 * Defines one contract for acting on a request's parsed name-value properties.
 */
using System.Collections.Generic;

namespace com.ibm.team.msscci.socketserver
{
    public interface ICommandHandler
    {
        /// <summary>
        /// The caller writes this same dictionary back as the reply, so any changes made here
        /// become the response.
        /// </summary>
        void HandleCommand(IDictionary<string, string> properties);
    }
}
