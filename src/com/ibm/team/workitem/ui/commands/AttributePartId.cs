/*
 * Holds string constants that identify work item attributes and presentation parts, for use
 * wherever code must name a part of a work item by its string ID.
 */
using System;

namespace com.ibm.team.workitem.ui.commands
{
    /// <summary>
    /// Has only const members, so they are read through the type name, and creating an instance
    /// gains nothing.
    /// </summary>
    public class AttributePartId
    {

        #region Constants
        // Predefined Custom Attributes
        public const string Summary = "com.ibm.team.workitem.attribute.summary";
        /// <summary>
        /// State and Resolution use the same strings as AttributePresentationId.State and
        /// AttributePresentationId.Resolution, so comparing against either constant gives the same
        /// result.
        /// </summary>
        public const string State = "com.ibm.team.workitem.kind.workflow.state";
        public const string Resolution = "com.ibm.team.workitem.kind.workflow.resolution";
        public const string CreationDate = "com.ibm.team.workitem.attribute.creationdate";
        public const string Creator = "com.ibm.team.workitem.attribute.creator";
        public const string Type = "com.ibm.team.workitem.attribute.workitemtype";
        public const string Category = "com.ibm.team.workitem.attribute.category";
        public const string Severity = "com.ibm.team.workitem.attribute.severity";
        public const string Version = "com.ibm.team.workitem.attribute.version";
        /// <summary>
        /// TeamArea, QuickInformation, Discussion, Attachments, Links, Approvals and History use
        /// the ".presentation." segment instead of ".attribute.", so these IDs differ from their
        /// attribute counterparts.
        /// </summary>
        public const string TeamArea = "com.ibm.team.workitem.presentation.teamArea";
        public const string Tags = "com.ibm.team.workitem.attribute.tags";
        public const string Owner = "com.ibm.team.workitem.attribute.owner";
        public const string Priority = "com.ibm.team.workitem.attribute.priority";
        public const string Target = "com.ibm.team.workitem.attribute.target";
        public const string Duration = "com.ibm.team.workitem.attribute.duration";
        public const string TimeSpent = "com.ibm.team.workitem.attribute.timespent";
        public const string DueDate = "com.ibm.team.workitem.attribute.duedate";
        public const string ResolutionDate = "com.ibm.team.workitem.attribute.resolutiondate";
        public const string Resolver = "com.ibm.team.workitem.attribute.resolver";
        public const string QuickInformation = "com.ibm.team.workitem.presentation.quickinformation";
        public const string Description = "com.ibm.team.workitem.attribute.description";
        public const string Discussion = "com.ibm.team.workitem.presentation.discussion";
        public const string Attachments = "com.ibm.team.workitem.presentation.attachments";
        public const string Subscriptions = "com.ibm.team.workitem.attribute.subscriptions";
        public const string Links = "com.ibm.team.workitem.presentation.links";
        public const string Approvals = "com.ibm.team.workitem.presentation.approvals";
        public const string History = "com.ibm.team.workitem.presentation.history";
        /// <summary>
        /// Agenda is a bare word with no dotted prefix, unlike every other value here.
        /// </summary>
        public const string Agenda = "agenda";
        /// <summary>
        /// Both voting IDs sit under the ".attribute.voting." prefix.
        /// </summary>
        public const string VoteScoreAttributeId = "com.ibm.team.workitem.attribute.voting.score";
        public const string VotersAttributeId = "com.ibm.team.workitem.attribute.voting.upvoters";
        #endregion 
    }
}
