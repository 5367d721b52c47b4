using System;
using System.Collections.Generic;

namespace com.ibm.team.msscci.trayapplication
{
    /// <summary>
    /// Maps command names to handlers for the whole process. The map is static, so every
    /// registration is shared by all callers.
    /// </summary>
    public class CommandHandlerRegistry
    {
        public static readonly string COMMAND_KEY = "Command";
        public static readonly string RESULT_KEY = "Result";

        private static IDictionary<String, ICommandHandler> s_commandHandlerRegistry = new Dictionary<String, ICommandHandler>();

        /// <summary>
        /// Associates the given command with the given handler.
        /// 
        /// Note that commands in general can be overriden i.e. any client of this
        /// library can register handlers for accepted commands by this library
        /// using this API.
        /// However in some cases for the accepted commands the implementation
        /// may not even met the original contract e.g. Exit command i.e. a client
        /// can decide to ignore the Exit command and the application then will never
        /// exit causing memory leaks. In such cases using this handler registration
        /// API does not prohibit a client from modifying these commands in general
        /// </summary>
        /// <param name="commandName">The command to complete</param>
        /// <param name="handler">A handler which will handle any commands addressed to commandName</param>
        public static bool SetCommandHandler(String commandName, ICommandHandler handler)
        {
            if (handler != null)
            {
                // Dictionary.Add throws ArgumentException if the name is already registered and
                // ArgumentNullException for a null name, so each name can be bound only once.
                s_commandHandlerRegistry.Add(commandName, handler);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Never returns null. Null or empty properties, no Command entry, or an unregistered name
        /// all yield a new DefaultCommandHandler. Name lookup is case-sensitive.
        /// </summary>
        public static ICommandHandler GetCommandHandler(IDictionary<String, String> properties)
        {
            if (properties == null || properties.Count <= 0)
            {
                return new DefaultCommandHandler();
            }

            String commandName = null;
            if (!properties.TryGetValue(CommandHandlerRegistry.COMMAND_KEY, out commandName))
            {
                return new DefaultCommandHandler();
            }

            ICommandHandler commandHandler = null;            
            if (!s_commandHandlerRegistry.TryGetValue(commandName, out commandHandler))
            {
                return new DefaultCommandHandler();
            }

            return commandHandler;
        }
    }
}
