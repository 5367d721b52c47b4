/*
 * Answers the built-in commands by writing a Result entry back into the same property map the
 * caller passed in.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.msscci.socketserver {
    public class DefaultCommandHandler : ICommandHandler {
        public static readonly String PING_COMMAND = "Ping";
        public static readonly String EXIT_COMMAND = "Exit";
        public void HandleCommand(IDictionary<String, String> properties) {
            if (properties != null) {
                String commandName = null;
                if (properties.TryGetValue(CommandHandlerRegistry.KEY_COMMAND, out commandName)) {
                    if (PING_COMMAND.Equals(commandName)) {
                        // Ping and Exit both report "0", and any other named command adds no
                        // Result. Add throws if Result is already present.
                        properties.Add(CommandHandlerRegistry.KEY_RESULT, "0");
                        return;
                    } else if (EXIT_COMMAND.Equals(commandName)) {
                        properties.Add(CommandHandlerRegistry.KEY_RESULT, "0");
                        return;
                    }
                } else {
                    // "-1" marks a map that has no Command key.
                    properties.Add(CommandHandlerRegistry.KEY_RESULT, "-1");
                }
            }
        }
    }
}
