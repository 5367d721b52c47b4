/*
 * Collects compiler-style messages for one file and project; each message has its own text, line,
 * column and error/warning type. Both constructors record a first message, so a new instance
 * always holds at least one. Messages returns a fresh array copy, so changing that array does not
 * touch the stored list.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.core.data
{
    public class MessageInfomation
    {
        public enum MessageType { ERROR, WARNING };

        private List<MesaageData> messages;

        public String FilePath { get; private set; }
        public String ProjectName { get; private set; }

        /// <summary>
        /// Convenience form that records the first message as ERROR.
        /// </summary>
        public MessageInfomation(string filePath, string message, int lineNo, int columnNo, String projectName) :
            this(filePath,MessageType.ERROR,message, lineNo, columnNo, projectName) { }

        public MessageInfomation(string filePath, MessageType msgType, string message, int lineNo, int columnNo, String projectName)
        {
            FilePath = filePath;
            ProjectName = projectName;
            AddMessage(message, lineNo, columnNo, msgType);
        }

        public void AddMessage(string message, int lineNo, int columnNo, MessageType msgType)
        {
            // The list is created on first use, which is the constructor's own AddMessage call.
            if (messages == null)
            {
                messages = new List<MesaageData>(1);
            }
            messages.Add(new MesaageData(message, lineNo, columnNo, msgType));
        }

        public MesaageData[] Messages
        {
            get
            {
                if (messages == null)
                {
                    return null;
                }

                return messages.ToArray();
            }
        }

        /// <summary>
        /// Immutable record of one message: all values are set in the constructor and have private
        /// setters.
        /// </summary>
        public class MesaageData
        {
            public String Message { get; private set; }
            public int Line { get; private set; }
            public int Column { get; private set; }
            public MessageType MsgType { get; private set; }

            public MesaageData(string message, int line, int column, MessageType msgType) 
            {
                Message = message;
                Line = line;
                Column = column;
                MsgType = msgType;
            }
        }
    }
}
