using System;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// This class wraps details of an exception with an id, explanation, message and action.
    /// </summary>
    public class MessageDetails
    {
        /// <summary>
        /// Get the ID of the Message. See the Formatted Messaging standard
        /// for additional information.
        /// </summary>
        /// <value>Id of the message</value>
        public string MessageId { get; private set; }

        /// <summary>
        /// Get the action of the message - what needs to be done to resolve
        /// </summary>
        /// <value>Message action</value>
        public string MessageAction { get; private set; }

        /// <summary>
        /// Get the explanation of the message.
        /// </summary>
        /// <value>Message explanation</value>
        public string MessageExplanation { get; private set; }
        
        /// <summary>
        /// Get the message text itself.
        /// </summary>
        /// <value>Message text</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the server exception (if present)
        /// </summary>
        /// <value>Server exception</value>
        public Exception ServerException { get; private set; }

        /// <summary>
        /// Gets the message url for the product details in the RTC UI
        /// </summary>
        /// <value>Message url</value>
        public ProductHelpUtil.HelpPage MessageURL { get; private set; }
        
        /// <summary>
        /// Construct a new details object with the specified message.
        /// </summary>
        /// <param name="message">The message text</param>
        public MessageDetails(string message) : this(message, null, null, null)
        {
        }

        /// <summary>
        /// Construct a new details object with the specified message and message ID.
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="messageId">The message ID</param>
        public MessageDetails(string message, string messageId) : this(message, messageId, null, null)
        {
        }
        
        /// <summary>
        /// Construct a new details object with the specified message details.
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="messageId">The message ID</param>
        /// <param name="messageAction">The message action</param>
        /// <param name="messageExplanation">The message explanation</param>
        public MessageDetails(string message, string messageId, string messageAction, string messageExplanation)
        {
            // Values are stored as given; null or empty strings are accepted without checks.
            Message = message;
            MessageId = messageId;
            MessageAction = messageAction;
            MessageExplanation = messageExplanation;
            // Every constructor chains here, so MessageURL is NONE unless the help-page overload
            // sets it afterwards. The one-argument constructor leaves id, action and explanation
            // null.
            MessageURL = ProductHelpUtil.HelpPage.NONE;
        }

        /// <summary>
        /// Construct a new details object with the specified message details.
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="messageId">The message ID</param>
        /// <param name="messageAction">The message action</param>
        /// <param name="messageExplanation">The message explanation</param>
        /// <param name="serverException">The original server exception if present</param>
        public MessageDetails(string message, string messageId, string messageAction, string messageExplanation, Exception serverException)
            : this(message, messageId, messageAction, messageExplanation)
        {
            // This runs after the chained constructor, so ServerException is set only through this
            // overload and stays null otherwise.
            ServerException = serverException;
        }

        /// <summary>
        /// Construct a new details object with the specified message details.
        /// </summary>
        /// <param name="message">The message text</param>
        /// <param name="messageId">The message ID</param>
        /// <param name="messageAction">The message action</param>
        /// <param name="messageExplanation">The message explanation</param>
        /// <param name="messageURL">The message URL</param>
        public MessageDetails(string message, string messageId, string messageAction, string messageExplanation, ProductHelpUtil.HelpPage messageURL)
            : this(message, messageId, messageAction, messageExplanation)
        {
            // This is assigned after the chained constructor sets NONE, so this value wins.
            MessageURL = messageURL;
        }
    }
}
