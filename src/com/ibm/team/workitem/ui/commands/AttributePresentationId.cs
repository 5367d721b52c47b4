using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.workitem.ui.commands
{
    /// <summary>
    /// Presentation kind identifiers for work item attributes, matched as exact strings.
    /// </summary>
    public class AttributePresentationId
    {

        #region  Constants
        //Attachments
        /// <summary>
        /// Attachments attribute.
        /// It is of com.ibm.team.workitem.common.model.IAttachmentHandle[]
        /// Do not use for writing as it must be null.
        /// </summary>
        public const string Attachments = "com.ibm.team.workitem.kind.internal.attachments";

        /// <summary>
        /// Approvals attribute.
        /// It is of com.ibm.team.workitem.common.model.IApprovals
        /// Do not use for writing as it must be null.
        /// </summary>
        public const string Approvals = "com.ibm.team.workitem.kind.internal.approvals";

        /// <summary>
        /// Boolean value attribute.
        /// It is of Boolean
        /// </summary>
        public const string Boolean = "com.ibm.team.workitem.kind.boolean";

        /// <summary>
        /// Category attribute.
        /// It is of com.ibm.team.workitem.common.model.ICategoryHandle
        /// </summary>
        public const string Category = "com.ibm.team.workitem.kind.internal.category";

        /// <summary>
        /// Checkbox attribute.
        /// It is of Boolean
        /// </summary>
        public const string CheckBox = "com.ibm.team.workitem.kind.list.checkbox";

        /// <summary>
        /// Decimal attribute.  
        /// It is of com.ibm.team.workitem.common.model.Decimal
        /// </summary>
        public const string Decimal = "com.ibm.team.workitem.kind.decimal";

        /// <summary>
        /// An attribute for selecting an access control value from an enumeration.
        /// It is of com.ibm.team.workitem.model.IEnumeration
        /// </summary>
        public const string EnumerationAccessControl = "com.ibm.team.workitem.kind.accesscontrol.combo";

        /// <summary>
        /// An attribute for selecting an access control value from an enumeration.
        /// It is of com.ibm.team.workitem.model.IEnumeration
        /// </summary>
        public const string EnumerationCombo = "com.ibm.team.workitem.kind.item.combo";

        /// <summary>
        /// An attribute for selecting a contributor .
        /// It is of com.ibm.team.process.model.IContributorHandle
        /// </summary>
        public const string Contributor = "com.ibm.team.workitem.kind.contributor";

        /// <summary>
        /// An attribute for selecting a deliverable value from an enumeration.
        /// It is of com.ibm.team.workitem.model.IEnumeration
        /// </summary>
        public const string EnumerationDeleverable = "com.ibm.team.workitem.kind.internal.deliverable";

        /// <summary>
        /// Internal Discussion attribute.
        /// It is of com.ibm.team.workitem.common.model.IComments
        /// Do not use for writing as it must be null.
        /// </summary>
        public const string Discussion = "com.ibm.team.workitem.kind.internal.discussion";

        /// <summary>
        /// Description item attribute.
        /// It is of IDiscussion
        /// </summary>
        public const string Description = "com.ibm.team.workitem.kind.internal.description";

        /// <summary>
        /// Combo box of the enumeration values.
        /// It is of com.ibm.team.workitem.model.IEnumeration
        /// </summary>
        public const string Enumeration = "com.ibm.team.workitem.kind.enumeration";

        /// <summary>
        /// List of the enumeration Test.Enum.Severity
        /// It is of com.ibm.team.workitem.common.model.IEnumeration
        /// </summary>
        public const string EnumerationList = "com.ibm.team.workitem.kind.enumerationList";

        /// <summary>
        /// Control that opens a new dialog to select items from a list.
        /// It is of com.ibm.team.workitem.common.model.IEnumeration
        /// </summary>
        public const string EnumerationListPicker = "com.ibm.team.workitem.kind.enumerationListPicker";

        /// <summary>
        /// Password attribute.
        /// It is of String
        /// </summary>
        public const string Password = "com.ibm.team.workitem.kind.eSignature";

        /// <summary>
        /// Estimate attribute.
        /// It is of com.ibm.team.apt.server.internal.estimate.common.Estimate
        /// </summary>
        public const string Estimate = "com.ibm.team.apt.kind.internal.estimate";

        /// <summary>
        /// Timeline attribute.  
        /// It is of com.ibm.team.workitem.common.model.ITimeline
        /// </summary>
        public const string History = "com.ibm.team.workitem.kind.internal.history";

        /// <summary>
        /// HTML item attribute.
        /// It is of TextDocumentHandle
        /// </summary>
        public const string HtmlAttribute = "com.ibm.team.workitem.kind.html";

        /// <summary>
        /// Integer value attribute.
        /// It is of Int32
        /// </summary>
        public const string Integer = "com.ibm.team.workitem.kind.integer";

        /// <summary>
        /// The constant name spells "Seperator", but its value spells "lineSeparator"; this is the
        /// id in the ignored set.
        /// </summary>
        public const string LineSeperator = "com.ibm.team.workitem.kind.lineSeparator";

        /// <summary>
        /// Links attribute.
        /// It is of com.ibm.team.workitem.common.model.ILinks
        /// Do not use for writing as it must be null.
        /// </summary>
        public const string Links = "com.ibm.team.workitem.kind.internal.links";

        /// <summary>
        /// A list attribute.
        /// It is of com.ibm.team.workitem.common.model.EnumerationValue
        /// </summary>
        public const string List = "com.ibm.team.workitem.kind.list";

        /// <summary>
        /// Long attribute.
        /// It is of Long
        /// </summary>
        public const string Long = "com.ibm.team.workitem.kind.long";

        /// <summary>
        /// Project Area attribute.
        /// It is of IProjectAreaHandle
        /// </summary>
        public const string ProcessArea = "com.ibm.team.workitem.kind.processArea";

        /// <summary>
        /// Project Area List attribute.
        /// It is of IProjectAreaHandle
        /// </summary>
        public const string ProcessAreaList = "com.ibm.team.workitem.kind.processAreaList";

        /// <summary>
        /// Story Progress attribute.
        /// It is of com.ibm.team.apt.server.internal.progress.common.StoryProgress
        /// </summary>
        public const string StoryProgress = "com.ibm.team.apt.kind.internal.progress";

        /// <summary>
        /// Quick Info widget.
        /// </summary>
        public const string QuickInformation = "com.ibm.team.workitem.kind.internal.quickInformation";

        /// <summary>
        /// A radio group attribute.
        /// It is of com.ibm.team.workitem.common.model.EnumerationValue
        /// </summary>
        public const string RadioGroup = "com.ibm.team.workitem.kind.radiogroup";

        /// <summary>
        /// Reference Work Item attribute.
        /// It is of WorkItemHandle
        /// </summary>
        public const string ReferenceWorkItem = "com.ibm.team.workitem.kind.reference";

        /// <summary>
        /// Resolution attribute.
        /// It is of com.ibm.team.workitem.common.model.ResolutionValue
        /// </summary>
        public const string Resolution = "com.ibm.team.workitem.kind.workflow.resolution";

        /// <summary>
        /// Separator attribute.
        /// It is of SeparatorItemAttr
        /// </summary>
        public const string Separator = "com.ibm.team.workitem.kind.separator";

        /// <summary>
        /// small HTML attribute.
        /// It is of HtmlDocumentHandle
        /// </summary>
        public const string SmallHtml = "com.ibm.team.workitem.kind.smallhtml";

        /// <summary>
        /// Summary item attribute.
        /// </summary>
        public const string StaticText = "com.ibm.team.workitem.kind.staticText";

        /// <summary>
        /// Presentation id for static rich text.
        /// </summary>
        public const string StaticHtml = "com.ibm.team.workitem.kind.staticRichText";
        /// <summary>
        /// State attribute.
        /// It is of StateValue
        /// </summary>
        public const string State = "com.ibm.team.workitem.kind.workflow.state";

        /// <summary>
        /// Item item attribute.
        /// It is of TextDocument
        /// </summary>
        public const string StringAttribute = "com.ibm.team.workitem.kind.string";

        /// <summary>
        /// Internal Subscribers attribute.
        /// It is of com.ibm.team.workitem.common.model.ISubscribers
        /// Do not use for writing as it must be null.
        /// </summary>
        public const string Subscribers = "com.ibm.team.workitem.kind.internal.subscribers";

        /// <summary>
        /// Presentation id for a list of contributors.
        /// </summary>
        public const string ContributorList = "com.ibm.team.workitem.kind.contributorList";

        /// <summary>
        /// Text attribute.
        /// It is of ItemAttrWrapper
        /// </summary>
        public const string TextAttribute = "com.ibm.team.workitem.kind.text";

        /// <summary>
        /// Tags attribute.
        /// Allows the user to populate a list of tags to be stored with the work item.
        /// It is of String[]
        /// </summary>
        public const string Tags = "com.ibm.team.workitem.kind.internal.tags";

        /// <summary>
        /// Target attribute.
        /// It is of com.ibm.team.workitem.common.model.Target
        /// </summary>
        public const string Target = "com.ibm.team.workitem.kind.internal.target";

        /// <summary>
        /// Projects attribute.
        /// It is of com.ibm.team.workitem.common.model.ITeamAreaHandle
        /// </summary>
        public const string TeamArea = "com.ibm.team.workitem.kind.internal.teamarea";

        /// <summary>
        /// Time item attribute.
        /// It is of DateTime
        /// </summary>
        public const string TimeStamp = "com.ibm.team.workitem.kind.timestamp";

        /// <summary>
        /// TimeSpent attribute.
        /// Do not use for writing as it must be null. Use the web UI for editing.
        /// </summary>
        public const string TimeSpent = "com.ibm.team.apt.kind.internal.timespent";

        /// <summary>
        /// Time duration attribute.  
        /// It is of IDuration
        /// </summary>
        public const string TimeDuration = "com.ibm.team.workitem.kind.timeDuration";

        /// <summary>
        /// A work item reference attribute that does not include a link.
        /// It is of com.ibm.team.workitem.common.model.IWorkItemReference
        /// </summary>
        public const string WorkItemAttribute = "com.ibm.team.workitem.kind.workItem";

        /// <summary>
        /// Wiki Page attribute.
        /// Used for writing and reading the wiki page.
        /// It is of WikiPageItemAttr
        /// </summary>
        public const string WikiPresentation = "com.ibm.team.apt.kind.internal.wiki";

        /// <summary>
        /// A work item list attribute.
        /// It is of com.ibm.team.workitem.common.model.IWorkItemReferences
        /// </summary>
        public const string WorkItemList = "com.ibm.team.workitem.kind.workItemList";

        /// <summary>
        /// Presentation ids from here on have no doc comments; each is matched as an exact string.
        /// </summary>
        public const string TimeSheet = "com.ibm.team.tpt.kind.internal.timeSheet";

        public const string Component = "com.ibm.team.workitem.kind.item";

        public const string ItemList = "com.ibm.team.workitem.kind.itemList";

        public const string ConstraintDate = "com.ibm.team.apt.kind.internal.constraintdate";

        public const string PlannedTime = "com.ibm.team.apt.kind.internal.plannedtime";

        public const string ValuesetCombo = "com.ibm.team.workitem.kind.internal.valuesetcombo";

        public const string ValuesetPicker = "com.ibm.team.workitem.kind.internal.valuesetpicker";

        public const string StringList = "com.ibm.team.workitem.kind.stringList";

        public const string CostKind = "com.ibm.team.tpt.kind.cost";

        public const string Voting = "com.ibm.team.workitem.kind.internal.votes";

        public const string CodeReview = "com.ibm.team.filesystem.kind.codeReview";

        /// <summary>
        /// Presentations in this set are skipped: code review, planned time and line separator.
        /// </summary>
        private static HashSet<String> ignoredPresentationIds = new HashSet<string>(new String[]{
            AttributePresentationId.CodeReview,
            AttributePresentationId.PlannedTime,
            AttributePresentationId.LineSeperator});

        /// <summary>
        /// Returns true only for the three ids in the ignored set; comparison is exact and
        /// case-sensitive, and any other string, including an unknown id, returns false.
        /// </summary>
        public static bool ShouldIgnorePresentation(string presentationId)
        {
            return ignoredPresentationIds.Contains(presentationId);
        }

        #endregion
    }
}
