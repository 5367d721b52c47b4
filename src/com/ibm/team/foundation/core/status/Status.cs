using System;
using System.Collections.Generic;
using System.Text;

namespace com.ibm.team.foundation.core.status {
    /// <summary>
    /// Indicates the outcome of some activity.
    /// </summary>
    public class Status {
        /// <summary>
        /// A Status whose severity is OK.
        /// </summary>
        public static Status OK = new Status(Severity.OK, string.Empty);

        /// <summary>
        /// Create a status with the given severity and message.
        /// No children and no exception will be set.
        /// </summary>
        /// <param name="severity">the severity, must be one of OK, WARNING, ERROR or INFO.</param>
        /// <param name="message">the message of this status, e.g. a message which can present the outcome of an operation</param>
        public Status(Severity severity, String message)
            : this(severity, message, null) {
        }

        /// <summary>
        /// Create a status with the given severity, message and exception.
        /// </summary>
        /// <param name="severity">the severity, must be one of OK, WARNING, ERROR or INFO.</param>
        /// <param name="message">the message of this status, e.g. a message which can present the outcome of an operation</param>
        /// <param name="exception">the exception caught when an operation goes wrong</param>
        public Status(Severity severity, String message, Exception exception) {
            // No check is made here: any severity value and a null message are stored as given.
            this.Severity = severity;
            this.Message = message;
            this.Exception = exception;
        }

        /// <summary>
        /// Severity gets the severity of this status, it must be one of Severity.OK, Severity.INFO, Severity.WARNING, Severity.ERROR.
        /// </summary>
        public Severity Severity { get; protected set; }

        /// <summary>
        /// Message returns the status message
        /// </summary>
        public String Message { get; protected set; }

        /// <summary>
        /// Exception of the status or null if there is no exception
        /// </summary>
        public Exception Exception { get; protected set; }

        /// <summary>
        /// The labels come from the localized resources, so their text follows
        /// CoreResources.Culture or the current UI culture. A value outside the four known
        /// severities yields the fixed English text.
        /// </summary>
        public static String ToString(Severity severity) {
            switch (severity) {
                case Severity.ERROR:
                    return com.ibm.team.foundation.core.resources.CoreResources.Status_error_label;
                case Severity.WARNING:
                    return com.ibm.team.foundation.core.resources.CoreResources.Status_warning_label;
                case Severity.INFO:
                    return com.ibm.team.foundation.core.resources.CoreResources.Status_info_label;
                case Severity.OK:
                    return com.ibm.team.foundation.core.resources.CoreResources.Status_ok_label;
                default:
                    return "Unknown severity";
            }
        }

        /// <summary>
        /// Returns internal information associated with this status.
        /// For debugging purposes only.
        /// </summary>
        /// <returns>The internal state of this status.</returns>
        public override string ToString() {
            // The summary format places severity at {0}, message at {1} and exception at {2}. A
            // missing exception prints as the literal "null".
            return String.Format(com.ibm.team.foundation.core.resources.CoreResources.Status_summary,
                    ToString(this.Severity), Message, ((Exception == null) ? "null" : Exception.ToString()));

        }
    }

    /// <summary>
    /// A multi-status object contains a set of status object 
    /// </summary>
    public class MultiStatus : Status {
        private readonly List<Status> children;

        /// <summary>
        /// Creates a new MultiStatus message with the given message.
        /// </summary>
        /// <param name="message">a human-readable message, localized to the current locale.</param>
        public MultiStatus(String message)
            : base(Severity.OK, message, null) {
            // Starts at OK. Severity only rises as children are added.
            children = new List<Status>();
        }

        /// <summary>
        /// Adds a child to this multi-status
        /// </summary>
        /// <param name="status">the new child status</param>
        /// <exception cref="System.ArgumentException">if null is passed in </exception>
        public void Add(Status status) {
            // Null is rejected before the child list is touched, so a failed Add leaves this
            // status unchanged.
            if (status == null) {
                throw new ArgumentException();
            }
            this.children.Add(status);
            // The comparison uses the enum's numeric values, so the parent keeps the highest value
            // among itself and its children. Adding an OK child to an ERROR status leaves it at
            // ERROR.
            if (status.Severity > this.Severity) {
                this.Severity = status.Severity;
            }
        }

        /// <summary>
        /// Returns all children status
        /// </summary>
        public Status[] Children {
            get {
                // Each call returns a new array, so changes to it do not reach the child list.
                return children.ToArray();
            }
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            // Each child takes its own line. A nested MultiStatus expands its own children in
            // turn.
            sb.Append(", inner stati:\n");
            foreach (Status s in children) {
                sb.Append(s).Append("\n");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Most general IStatus containing a category.
    /// </summary>
    public class CategoryStatus : Status {
        private String category;

        /// <summary>
        /// Get the category of the status.
        /// </summary>
        public String Category {
            get {
                return category;
            }
            private set {
                category = value;
            }
        }

        /// <summary>
        /// Create a IStatus with the given severity, category, message, and exception.
        /// </summary>
        public CategoryStatus(Severity severity, String category, String message, Exception exception)
            : base(severity, message, exception) {
            // Any category string, including null, is stored as given.
            this.Category = category;
        }

        /// <summary>
        /// Create a IStatus with the given severity, category, message, and exception.
        /// </summary>
        public CategoryStatus(Severity severity, String category, String message)
            : this(severity, category, message, null) {
        }

        public override string ToString() {
            return string.Format(com.ibm.team.foundation.core.resources.CoreResources.Category_Status, ToString(this.Severity), this.category, Message, ((Exception == null) ? "null" : Exception.ToString()));
        }
    }
}
