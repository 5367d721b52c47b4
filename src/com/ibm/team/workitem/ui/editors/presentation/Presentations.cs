using System;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;

using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// Keys and identifiers shared by the editor presentation and link code. They must match the
    /// strings the server and the stored work item data use.
    /// </summary>
    public class WorkItemEditorConstants
    {
        /// <summary>
        /// OverView
        /// </summary>
        public const string BuiltInOverviewLayout = "builtInOverviewLayout";

        /// <summary>
        /// Header
        /// </summary>
        public const string BuiltInHeaderLayout = "internalHeader";

        /// <summary>
        /// Links
        /// </summary>
        public const string BuiltInLinksLayout = "builtInLinksLayout";

        /// <summary>
        /// Approvals
        /// </summary>
        public const string BuiltInApprovalsLayout = "builtInApprovalsLayout";

        /// <summary>
        /// Custom Attributes
        /// </summary>
        public const string BuiltInCustomattributesLayout = "builtInCustomAttributesLayout";

        /// <summary>
        /// History layout 
        /// </summary>
        public const string BuiltInHistoryLayout = "builtInHistoryLayout";

        /// <summary>
        /// Header layout
        /// </summary>
        public const string BuiltInHLayout = "builtInHLayout";

        //Overview Layout Property Keys
        /// <summary>
        /// Title - Tab title
        /// </summary>
        public const string OverviewLayoutTitleKey = "title";

        /// <summary>
        /// This slot holds two attributes..("details" slot)
        /// </summary>
        public const string OverviewLayoutDetailsSlot = "details";

        /// <summary>
        /// This slot holds the "description" attribute of a work item.("description" slot)
        /// </summary>
        public const string OverviewLayoutDescriptionSlot = "description";

        /// <summary>
        /// This slot holds the "discussion" attribute of a work item.("discussion" slot)
        /// </summary>
        public const string OverviewLayoutDiscussionSlot = "discussion";

        /// <summary>
        /// This slot hold the  "quickInformation" attribute of a work item.("quickInfo" slot)
        /// </summary>
        public const string OverviewLayoutQuickInfoSlot = "quickInfo";

        /// <summary>
        /// This slot hold the attachments.("attachments" slot)
        /// </summary>
        public const string LinksLayoutAttachmentsSlot = "attachments";

        /// <summary>
        /// This slot hold the links.("links" slot)
        /// </summary>
        public const string LinksLayoutLinksSlot = "links";

        /// <summary>
        /// This slot hold the subscribes.("subscribers" slot)
        /// </summary>
        public const string LinksLayoutSubscribersSlot = "subscribers";

        /// <summary>
        /// Left
        /// </summary>
        public const string CustomLayoutLeftSection = "left";

        /// <summary>
        /// Right
        /// </summary>
        public const string CustomLayoutRightSection = "right";

        /// <summary>
        /// Regular Expression Validator
        /// </summary>
        public const string RegularExpressionValidator = "com.ibm.team.workitem.shared.common.internal.providers.RegularExpressionValidator";

        /// <summary>
        /// Number Range Validator
        /// </summary>
        public const string NumberRangeValidator = "com.ibm.team.workitem.shared.common.internal.providers.NumberRangeValidator";

        /// <summary>
        /// Default Editor Presentation Target
        /// </summary>
        public const string DefaultEditorPresentationTarget = "com.ibm.team.workitem.editor.default";

        /// <summary>
        /// Lightweight Editor Presentation Target
        /// </summary>
        public const string LightWeightEditorPresentationTarget = "com.ibm.team.workitem.editor.lightweight";

        //Links Link back comment JSON Keys
        public const string JsonCmd = "cmd";

        /// <summary>
        /// These keys name the fields of a link command JSON object: command, type, end, name, item
        /// id, comment and uri.
        /// </summary>
        public const string JsonType = "type";

        public const string JsonEnd = "end";

        public const string JsonName = "name";

        public const string JsonItemId = "itemId";

        public const string JsonComment = "comment";

        public const string JsonUri = "uri";

        // CMD
        public const string AddLink = "addLink";

        /// <summary>
        /// Each value here is a command name placed in the cmd field of a link command.
        /// </summary>
        public const string RemoveLink = "removeLink";

        // END
        public const string EndTarget = "target";

        /// <summary>
        /// These are values for the end field, which says whether this item is the target or the
        /// source end of the link.
        /// </summary>
        public const string EndSource = "source";

        public const string UpdateLink = "updateLink";

        public const string RelatedLinkCommandId = "com.ibm.team.workitem.linktype.relatedworkitem";

        public const string BlocksLinkCommandId = "com.ibm.team.workitem.linktype.blocksworkitem";

        /// <summary>
        /// The mentions and mentioned-by entries share one link type id. The direction comes from
        /// the link end, not from the id.
        /// </summary>
        public const string MentionsLinkCommandId = "com.ibm.team.workitem.linktype.textualReference";

        public const string MentionedByLinkCommandId = "com.ibm.team.workitem.linktype.textualReference";

        public const string ChangeSetsLinkCommandId = "com.ibm.team.filesystem.workitems.change_set";

        public const string ParentLinkCommandId = "com.ibm.team.workitem.linktype.parentworkitem";

        public const string MakeDuplicateId = "com.ibm.team.workitem.linktype.duplicateworkitem";

        public const string CopiedFromWorkItemId = "com.ibm.team.workitem.linktype.copiedworkitem";

        public const string ResolvesLinkCommandId = "com.ibm.team.workitem.linktype.resolvesworkitem";

        public const string RelatedArtifactCommandId = "com.ibm.team.workitem.linktype.relatedartifact";

        public const string SVNLinkTypeCommandId = "com.ibm.team.scm.svn.linkType.workItem";

        public const string AffectsPlanItem = "com.ibm.team.workitem.linktype.cm.affectsPlanItem";

        // Java side command
        public const string UpdateBackLinks = "com.ibm.team.workitem.common.internal.updateBacklinks";

        public const string UpdateExtendedRichText = "com.ibm.team.workitem.common.internal.updateExtendedRichText2";

        /// <summary>
        /// This presentation id must match the one supplied by the server presentation data.
        /// </summary>
        public const string CodeReviewPresentationId = "com.ibm.team.filesystem.kind.codeReview";
    }

    /// <summary>
    /// Factory class which provides presentation information about the attrubutes.
    /// </summary>
    public class WorkItemEditorPresentation: AbstractWorkItemEditorPresentation
    {
        //Singleton instance
        private static readonly WorkItemEditorPresentation Instance;
        /// <summary>
        /// The static constructor builds the single shared instance before any member of the type
        /// is first used.
        /// </summary>
        static WorkItemEditorPresentation()
        {
            Instance = new WorkItemEditorPresentation();
        }

        /// <summary>
        /// To access the instance of the class.
        /// </summary>
        public static WorkItemEditorPresentation DefaultInstance
        {
            get { return Instance; }
        }
        /// <summary>
        /// The constructor is public, so instances other than DefaultInstance can still be created.
        /// </summary>
        public WorkItemEditorPresentation()
        {

        }
    }
}
