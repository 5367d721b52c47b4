/*
 * Maps command names to ICommandHandler instances in one static dictionary shared across the
 * process, and picks the handler for an incoming property map by its "Command" entry. Handlers
 * must be registered through SetCommandHandler before GetCommandHandler can return them; otherwise
 * a new DefaultCommandHandler is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace com.ibm.team.msscci.socketserver {
    public class CommandHandlerRegistry {
        public static readonly String KEY_CONTEXTID = "ContextId";
        public static readonly String KEY_APPLICATIONNAME = "ApplicationName";
        public static readonly String KEY_PROCESSID = "ProcessId";
        public static readonly String KEY_THREADID = "ThreadId";
        public static readonly String KEY_FILEOFFILES = "FileOfFiles";
        public static readonly String KEY_COMMAND = "Command";
        public static readonly String KEY_RESULT = "Result";
        public static readonly String KEY_NUMFILES = "NumFiles";
        public static readonly String KEY_OUTPUTFILE = "OutputFile";
        public static readonly String KEY_COMMENT = "Comment";
        public static readonly String KEY_FLAGS = "Flags";

        private static IDictionary<String, ICommandHandler> s_commandHandlerRegistry = new Dictionary<String, ICommandHandler>();

        /// <summary>
        /// A null handler is rejected with false. Registering a name that is already present makes
        /// Dictionary.Add throw ArgumentException rather than replace the handler.
        /// </summary>
        public static bool SetCommandHandler(String commandName, ICommandHandler handler) {
            if (handler != null) {
                s_commandHandlerRegistry.Add(commandName, handler);
                return true;
            }
            return false;
        }

        public static ICommandHandler GetCommandHandler(IDictionary<String, String> properties) {
            if (properties != null && properties.Count > 0) {
                String commandName = null;
                if (properties.TryGetValue(KEY_COMMAND, out commandName)) {
                    ICommandHandler handler = null;
                    if (s_commandHandlerRegistry.TryGetValue(commandName, out handler)) {
                        return handler;
                    }
                }
            }
            // Reached for a null or empty map, a map without "Command", or an unregistered name,
            // so callers never receive null.
            return new DefaultCommandHandler();
        }
    }
}
