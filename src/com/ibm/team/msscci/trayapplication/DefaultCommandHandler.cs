/*
 * Answers requests whose Command has no registered handler. A missing Command gets Result -1, Ping
 * and Exit get Result 0, and any other name gets no Result.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.msscci.trayapplication
{
    public class DefaultCommandHandler : ICommandHandler
    {        
        public static readonly string PING_COMMAND = "Ping";
        public static readonly string EXIT_COMMAND = "Exit";

        public void HandleCommand(IDictionary<string, string> properties)
        {
            if (properties != null)
            {
                String command = null;
                if (!properties.TryGetValue(CommandHandlerRegistry.COMMAND_KEY, out command))
                {
                    // Add throws if the request already carries a Result key.
                    properties.Add(CommandHandlerRegistry.RESULT_KEY, "-1");
                }
                else if (PING_COMMAND.Equals(command))
                {
                    properties.Add(CommandHandlerRegistry.RESULT_KEY, "0");
                }
                else if (EXIT_COMMAND.Equals(command))
                {
                    // Only the reply is produced here; the loops in JazzTrayApplication stop
                    // because of the s_Exit flag set by the sender.
                    properties.Add(CommandHandlerRegistry.RESULT_KEY, "0");
                }
            }
        }
    }
}
