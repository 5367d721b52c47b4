using System.Collections.Generic;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.resources;
using LinkData = com.ibm.team.workitem.ui.editors.presentation.LinkData;
using ApprovalState = com.ibm.team.workitem.ui.editors.data.ApprovalState;
using ApprovalType = com.ibm.team.workitem.ui.editors.data.ApprovalType;

namespace com.ibm.team.workitem.ui.editors.presentation
{
    /// <summary>
    /// Presentation data for one attribute shown in the work item editor. Id and Type are fixed at
    /// construction, and every flag and collection gets a defined starting value so a freshly built
    /// instance reads as visible, editable and labelled.
    /// </summary>
    public class DetailsAttribute
    {
        private readonly string id;
        private readonly string type;
        private bool hideIfEmpty;
        private bool hideIfCreation;
        private string hideIfInState;
        private bool isCreationAttribute;
        private bool isReadOnly;
        private List<string> dependantAttributesList;
        private List<ScriptvalueProvider> scriptvalueProviders;
        private string propertyText;
        private Dictionary<string, string> propertiesMap;

        public DetailsAttribute(string attributeId, string attributeType, string attributeLabel)
        {
            id = attributeId;
            type = attributeType;
            // An empty or null label falls back to a resource label, but only the progress widget
            // ids map to one. Every other id with no label ends up with a null Label.
            Label = string.IsNullOrEmpty(attributeLabel) ? GetLabelFromId(attributeId) : attributeLabel;
            // The flags start out false and IsLabelNeeded starts out true. The visibility and
            // editability derived from them therefore default to shown and writable.
            IsBulkEditable = false;
            hideIfEmpty = false;
            hideIfCreation = false;
            isReadOnly = false;
            isCreationAttribute = false;
            IsLabelNeeded = true;
            // The collections are created up front so the Get methods never return null for a new
            // instance.
            dependantAttributesList = new List<string>();
            scriptvalueProviders = new List<ScriptvalueProvider>();
            // Static text starts as an empty string rather than null, so a static text widget with
            // no configured text binds to an empty value.
            propertyText = string.Empty;
            propertiesMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Attributes id string that uniquely identifies an attribute.
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Attribute type
        /// </summary>
        public string Type
        {
            get { return type; }
        }

        /// <summary>
        /// Attribute Presantation type-- line separator, Radio group, etc
        /// </summary>
        public string PresentationId { get; set; }

        public string Label { get; set; }

        public bool IsBulkEditable { get; set; }

        public bool IsListAttributeType { get; set; }

        /// <summary>
        /// Is the attribute Enumeration type.
        /// </summary>
        public bool IsEnumeration { get; set; }

        /// <summary>
        /// Is the attribute control readonly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                // Assignment happens only on an actual change. The result is the same as a plain
                // set because no change notification is raised here.
                if (value != isReadOnly)
                {
                    isReadOnly = value;
                }
            }
        }
        /// <summary>
        /// Do not display attributes without values? Applicable only to editable editors.
        /// </summary>
        public bool HideIfEmpty
        {
            get { return hideIfEmpty; }
            set
            {
                if (value != hideIfEmpty)
                {
                    hideIfEmpty = value;
                }
            }
        }
        /// <summary>
        /// Do not display attributes in the given State? Applicable only to editable editors.
        /// </summary>
        public string HideIfInState
        {
            get { return hideIfInState; }
            set
            {
                if (value != hideIfInState)
                {
                    hideIfInState = value;
                }
            }
        }
        /// <summary>
        /// Do not display attributes during work item creation? Applicable only to editable editors.
        /// </summary>
        public bool HideIfCreation
        {
            get { return hideIfCreation; }
            set
            {
                if (value != hideIfCreation)
                {
                    hideIfCreation = value;
                }
            }
        }
        /// <summary>
        /// Is the attribute displayed only when creating a new work item.
        /// </summary>
        public bool IsCreationAttribute
        {
            get { return isCreationAttribute; }
            set
            {
                if (value != isCreationAttribute)
                {
                    isCreationAttribute = value;
                }
            }
        }

        /// <summary>
        /// If the attribute type is static text, the presentation will use this method to access static text.
        /// </summary>
        public string StaticTextProperty
        {
            get { return propertyText; }
            set
            {
                propertyText = value;
            }
        }

        /// <summary>
        /// Display visibility .
        /// </summary>
        public bool DisplayVisibility
        {
            // Computed on every read from hideIfCreation and IsCreationAttribute. It does not look
            // at HideIfEmpty or HideIfInState.
            get { return GetVisibilityStatus(); }
        }


        /// <summary>
        /// Display editable.
        /// </summary>
        public bool DisplayEditable
        {
            get
            {
                // Editability is simply the inverse of IsReadOnly. The two can never disagree.
                return !isReadOnly;
            }
        }

        public string WidgetType { get; set; }

        public bool IsAttributeNeeded { get; set; }

        /// <summary>
        /// Attributes need label or not.
        /// </summary>
        public bool IsLabelNeeded { get; set; }

        public bool AllowAnyValue { get; set; }

        /// <summary>
        /// Attribute serve custom item type file?
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// An attribute is hidden only when it is both marked hide-if-creation and flagged as a
        /// creation attribute. For example, true and true gives false, and any other combination
        /// gives true.
        /// </summary>
        private bool GetVisibilityStatus()
        {
            if (hideIfCreation)
            {
                if (IsCreationAttribute)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Returns null for a null or empty id and for every id except the two progress
        /// identifiers. Callers get either a resource string or null, never an empty string.
        /// </summary>
        private string GetLabelFromId(string idString)
        {
            if (string.IsNullOrEmpty(idString))
            {
                return null;
            }
            // The first comparison is made on the literal, so this test cannot throw. The second
            // relies on the null check just above.
            if ("com.ibm.team.apt.kind.internal.progress".Equals(idString)
                || idString.Equals("Work Progress"))
            {
                return WorkItemUILibraryResources.ProgressBarWidget_Label;
            }
            return null;
        }

        /// <summary>
        /// Ignores null or empty input and drops duplicates, so the list stays a set of distinct
        /// non-empty ids kept in insertion order.
        /// </summary>
        public void AddasDependentAttribute(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return;
            }
            // Recreates the list if it is ever null, even though the constructor already creates
            // it.
            if (dependantAttributesList == null)
            {
                dependantAttributesList = new List<string>();
            }
            if (dependantAttributesList.Contains(input))
            {
                return;
            }
            dependantAttributesList.Add(input);
        }

        /// <summary>
        /// Returns the live list rather than a copy. Changes made by the caller bypass the
        /// duplicate and empty checks in AddasDependentAttribute.
        /// </summary>
        public List<string> GetDependantAttributes()
        {
            return dependantAttributesList;
        }

        /// <summary>
        /// Ignores null and skips a provider that is already present. ScriptvalueProvider does not
        /// override equality, so Contains compares references, and two distinct providers with
        /// identical values are both kept.
        /// </summary>
        public void AddScriptvalueProvider(ScriptvalueProvider input)
        {
            if(input==null)
            {
                return;
            }
            if(scriptvalueProviders==null)
            {
                scriptvalueProviders = new List<ScriptvalueProvider>();
            }
            if(scriptvalueProviders.Contains(input))
            {
                return;
            }
            scriptvalueProviders.Add(input);
        }

        /// <summary>
        /// Returns the live list, so callers can modify it directly.
        /// </summary>
        public List<ScriptvalueProvider> GetScriptvalueProviders()
        {
            return scriptvalueProviders;
        }

        /// <summary>
        /// Last write wins: an existing key is overwritten instead of making Add throw on a
        /// duplicate. A null key still throws, from the dictionary itself.
        /// </summary>
        public void AddToPropertyMap(string key, string value)
        {
            if(propertiesMap.ContainsKey(key))
            {
                propertiesMap[key] = value;
            }
            else
            {
                propertiesMap.Add(key, value);
            }
        }

        /// <summary>
        /// A missing key yields an empty string, never null. Callers cannot tell a missing key
        /// apart from one stored with an empty value.
        /// </summary>
        public string GetProperty(string key)
        {
            if(propertiesMap.ContainsKey(key))
            {
                return propertiesMap[key];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the live dictionary, so edits made through it bypass AddToPropertyMap.
        /// </summary>
        public Dictionary<string, string> GetAllProperties()
        {
            return propertiesMap;
        }

     }

    /// <summary>
    /// Describes a script-based value provider attached to an attribute. This is a plain property
    /// bag with reference equality.
    /// </summary>
    public class ScriptvalueProvider
    {
        public string ScriptClass
        {
            get; set;
        }

        public string Type
        {
            get; set;
        }

        public JSONObject Configuration
        {
            get; set;
        }
    }

    /// <summary>
    /// EditorApprovalDataFields encapsulates the field values for a work item approvals.  This class is used as the data model
    /// for creating work item editor approval elements.
    /// </summary>
    public class EditorApprovalDataFields
    {
        /// <summary>
        /// Get work item Approval ID.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Get work item Approval name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get work item Approval Type OR, AND.
        /// </summary>
        public ApprovalType ApprovalType { get; set; }

        /// <summary>
        /// Get work item Approval cumulative state.
        /// </summary>
        public ApprovalState CumulativeState { get; set; }

        /// <summary>
        /// Get work item Approval Due date.
        /// </summary>
        public string DueDate { get; set; }

        /// <summary>
        /// Get work item Approval approvals.
        /// </summary>
        public List<ApprovalsData> Approvals { get; set; }

        
    }

    /// <summary>
    /// ApprovalsData encapsulates that field values of approval for an approval.
    /// </summary>
    public class ApprovalsData
    {
        /// <summary>
        /// Get work item approver.
        /// </summary>
        public string ApproverItemId { get; set; }

        /// <summary>
        /// Get work item approver.
        /// </summary>
        public string ApproverUserId { get; set; }

        /// <summary>
        /// Get work item approver.
        /// </summary>
        public string ApproverName { get; set; }

        /// <summary>
        /// Get work item Approval State PENDING, COMPLETE.
        /// </summary>
        public ApprovalState State { get; set; }
    }

    /// <summary>
    /// EditorZenvoNoremDataFields encapsulates the field values for a work item discussions.  This class is used as the data model
    /// for creating work item editor discussions elements.
    /// </summary>
    public class EditorZenvoNoremDataFields
    {
        /// <summary>
        /// Get work item Change modifed user.
        /// </summary>
        public ContributorDTO ModifiedUser { get; set; }

        /// <summary>
        /// Get work item Change modifed Date.
        /// </summary>
        public string ModifiedDate { get; set; }

        /// <summary>
        /// Get work item discused links.
        /// </summary>
        public List<InlineLinkDTO> Links { get; set; }

        /// <summary>
        /// Get work item content Text type.
        /// </summary>
        public bool IsHTML { get; set; }

        /// <summary>
        /// Get work item Content .
        /// </summary>
        public string Content { get; set; }
    }


    /// <summary>
    /// EditorLinksDataFields encapsulates the field values for a work item links.  This class is used as the data model
    /// for creating work item editor links elements.
    /// </summary>
    public class EditorLinksDataFields
    {
        /// <summary>
        /// Get work item Link Type ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Get work item Link Type Name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Get work item Link Type source.
        /// </summary>
        public System.Uri IconUrl { get; set; }

        /// <summary>
        /// Get/Set work item Link single valued.
        /// </summary>
        public bool IsSingleValued { get; set; }

        /// <summary>
        /// Get work item Link Type Is Source.
        /// </summary>
        public bool IsSource { get; set; }

        /// <summary>
        /// Get work item Link Type Is Symmetric.
        /// </summary>
        public bool IsSymmetric { get; set; }

        /// <summary>
        /// Get work item Link Item type.
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Get work item Links data.
        /// </summary>
        public List<LinkData> LinkDataList { get; set; }

        /// <summary>
        /// Get work item Link User writable.
        /// </summary>
        public bool IsUserDeleteable { get; set; }

        /// <summary>
        /// Get work item Link User Writable.
        /// </summary>
        public bool IsUserWriteable { get; set; }

        /// <summary>
        /// Get work item Link End Point ID.
        /// </summary>
        public string EndpointId { get; set; }
        
        /// <summary>
        /// get Calm ServiceProviders used for CreateLink
        /// </summary>
        public List<com.ibm.team.calm.foundation.rest.dto.ServiceProviderDTO> CalmServiceProviders { get; set; }
    }

    /// <summary>
    /// One link entry shown in the links section. Title is read-only and derived from the other
    /// properties.
    /// </summary>
    public class LinkData
    {
        /// <summary>
        /// Set/Get work item link itemId.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Set/Get work item link Title
        /// </summary>
        public string Title
        {
            get
            {
                // The hover title wins when it has visible text. A whitespace-only hover title
                // falls through to Comment, which may itself be null.
                if (HoverData != null && !string.IsNullOrWhiteSpace(HoverData.Title))
                {
                    return HoverData.Title;
                }

                return Comment;
            }
        }

        /// <summary>
        /// Set/Get work item link Comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Set/Get work item link Url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Set/Get work item link Target
        /// </summary>
        public object Target { get; set; }

        /// <summary>
        /// Set/Get work item link web user.
        /// </summary>
        public string Weburi { get; set; }

        /// <summary>
        /// Set/Get work item link Icon URI
        /// </summary>
        public System.Uri IconUri { get; set; }

        /// <summary>
        /// Set/Get work item link rich hover data.
        /// </summary>
        public com.ibm.team.process.ui.richhover.RichHoverData HoverData { get; set; }
    }

    /// <summary>
    /// These are static fields, not constants, so they can be reassigned at runtime.
    /// </summary>
    public class LinkTypes
    {
        public static string WorkItem = "WorkItem";
        public static string ChangeSet = "ChangeSet";
    }

    /// <summary>
    /// EditorOverViewFields encapsulates the field values for a work item Overview tab.  This class is used as the data model
    /// for creating work item editor Overview slots.
    /// </summary>
    public class EditorOverViewFields
    {
        /// <summary>
        /// Get/Set OverviewTab details slot label
        /// </summary>
        public string OverViewDetailsSlotLabel { get; set; }

        /// <summary>
        /// Get/Set OverviewTab Description slot label
        /// </summary>
        public string OverViewDescriptionSlotLabel { get; set; }

        /// <summary>
        /// Get/Set OverviewTab Description slot label
        /// </summary>
        public string OverViewDiscussionSlotLabel { get; set; }

        /// <summary>
        /// Get/Set OverviewTab Details slot layout DetailsAttribute list
        /// </summary>
        public List<DetailsAttribute> DetailsSlotLayoutFields { get; set; }

        /// <summary>
        /// The details list is created here, so a new instance never exposes a null list.
        /// </summary>
        public EditorOverViewFields()
        {
            DetailsSlotLayoutFields = new List<DetailsAttribute>();
        }
    }

    /// <summary>
    /// EditorSectionPresentationAttribute host the section attributes information from Template.
    /// </summary>
    public class EditorSectionPresentationAttribute
    {
        public string SectionIdentifier { get; private set; }
        public string SectionLabel { get; private set; }
        public List<DetailsAttribute> SectionAttributes { get; private set; }

        /// <summary>
        /// Identifier and label are fixed at construction. Attributes can only be appended, in the
        /// order the presentation lists them.
        /// </summary>
        public EditorSectionPresentationAttribute(string id, string label)
        {
            SectionIdentifier = id;
            SectionLabel = label;
            SectionAttributes = new List<DetailsAttribute>();
        }
        /// <summary>
        /// No null or duplicate checks are made. Whatever is added is shown in that position.
        /// </summary>
        public void AddSectionAttribute(DetailsAttribute attribute)
        {
            SectionAttributes.Add(attribute);
        }
    }

    /// <summary>
    /// EditorTabFieldsDisplayInfo encapsulates the field values for a work item tab.  This class is used as the data model
    /// for creating work item editor tabs.
    /// </summary>
    public class EditorTabFieldsDisplayInfo
    {
        /// <summary>
        /// Get/Set encapsulates the field summary name value for a overview tab.
        /// </summary>
        public string HeaderTabSummaryFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the details field name value for a overview tab.
        /// </summary>
        public string OverViewTabDetailsFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the decription field name value for a overview tab.
        /// </summary>
        public string OverViewTabDescriptionFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the discussion field name value for a overview tab.
        /// </summary>
        public string OverViewTabDiscussionFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Agenda field name value for a overview tab.
        /// </summary>
        public string OverviewTabAgendaFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Summary field name value for a overview tab.
        /// </summary>
        public string OverviewTabSummaryFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Approvals field name value for a Approvals tab.
        /// </summary>
        public string ApprovalsTabApprovalsFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the History field name value for a History tab.
        /// </summary>
        public string HistoryTabHistoryFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Attachments field name value for a Links tab.
        /// </summary>
        public string LinksTabAttachmentsTitleLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Subscriber field name value for a Links tab.
        /// </summary>
        public string LinksTabSubscribersTitleLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Trace field name value for a Links tab.
        /// </summary>
        public string LinksTabLinksTitleLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Subscribers attributes for a Links tab.
        /// </summary>
        public LinkSubscribersAttribute LinksTabSubscribersAttribute { get; set; }



        /// <summary>
        /// Get/Set encapsulates the Discussion field name value for a Discussion tab.
        /// </summary>
        public string DiscussionTabDiscussionFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Status field name value for a Execution tab.
        /// </summary>
        public string ExecutionTabStatusFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Risk Description field name value for a Execution tab.
        /// </summary>
        public string ExecutionTabRiskDescriptionFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the RoadMap field name value for a Execution tab.
        /// </summary>
        public string ExecutionTabRoadMapFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Weekly Status field name value for a Execution tab.
        /// </summary>
        public string ExecutionTabWeeklyStatusFieldName { get; set; }


        /// <summary>
        /// Get/Set encapsulates the overview tab name.
        /// </summary>
        public string OverViewTabLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Link tab name.
        /// </summary>
        public string LinksTablabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Approvals tab name.
        /// </summary>
        public string ApprovalsTabLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the history tab name.
        /// </summary>
        public string HistroyTabLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Discussion tab name.
        /// </summary>
        public string DiscussionTabLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulates the Execution tab name.
        /// </summary>
        public string ExecutionTabLabel { get; set; }


        /// <summary>
        /// Get/Set encapsulate the Done Criteria tab label
        /// </summary>
        public string DoneCriteriaTabLabel { get; set; }
    }

    /// <summary>
    /// Encapsulates the subscriber attrbute
    /// </summary>
    public class LinkSubscribersAttribute
    {
        /// <summary>
        /// Attributes id string that uniquely identifies an attribute.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Attribute type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Attribute Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Is the attribute control readonly.
        /// </summary>
        public bool IsReadOnly { get; set; }
    }
}
