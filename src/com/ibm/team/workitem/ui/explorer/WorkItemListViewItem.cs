/*
 * Models one row of the work item explorer list and turns the attribute values returned by a query
 * into typed, sortable objects for it. Two lazily built static maps link work item attribute ids
 * to the names of this class's properties, and ContainsAttribute checks them together with two
 * per-item dictionaries. UpdateCustomAttributes stores each value as the object
 * GetFormattedAttribute builds from its id and type, such as a State, a TimeStamp or a parsed
 * number, while UpdateLinkAttributes keeps the raw AttributeValue of attributes that carry list
 * information. Decimal labels go through GetDecimalWrapper, which tries raw, UI culture and
 * invariant formats in turn.
 */
using System;
using System.Globalization;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using ArrayList = System.Collections.ArrayList;
using Exception = System.Exception;
using String = System.String;
using Type = System.Type;
using System.Collections.Generic;
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using System.Web;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.process.common;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.ui.query;
using lib = com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.explorer
{
    /// <summary>
    /// Most properties are plain holders filled by whoever builds the row; Wrapper alone builds a
    /// value on each read, and the two attribute dictionaries are created and owned here.
    /// </summary>
    public class WorkItemListViewItem
    {
        #region Statics

        /// <summary>
        /// Name of the property of a <code>WorkItemDO</code> object. To match the Explorer Listview headers.
        /// </summary>
        public const string ITEM_ID_PROPERTY = "ItemId";
        /// <summary>
        /// The values match property names of this class, and GetPredefinedAttributes maps
        /// attribute ids onto them.
        /// </summary>
        public const string ID_PROPERTY = "Id";
        public const string PROJECT_AREA_PROPERTY = "ProjectArea";
        public const string TYPE_PROPERTY = "WorkItemType";
        public const string SUMMARY_PROPERTY = "Summary";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string CREATOR_PROPERTY = "Creator";
        public const string CREATION_DATE_PROPERTY = "CreationDate";
        public const string OWNER_PROPERTY = "Owner";
        public const string MODIFIED_BY_PROPERTY = "ModifiedBy";
        public const string MODIFIED_PROPERTY = "Modified";
        public const string RESOLVER_PROPERTY = "Resolver";
        public const string RESOLUTION_DATE_PROPERTY = "ResolutionDate";
        public const string DUE_DATE_PROPERTY = "DueDate";
        public const string TAGS_PROPERTY = "Tags";
        public const string TARGET_PROPERTY = "Target";
        public const string FOUND_IN_PROPERTY = "FoundIn";
        public const string DURATION_PROPERTY = "Duration";
        public const string CORRECTED_ESTIMATE_PROPERTY = "CorrectedEstimate";
        public const string TIME_SPENT_PROPERTY = "TimeSpent";
        public const string START_DATE_PROPERTY = "StartDate";
        public const string CATEGORY_PROPERTY = "Category";
        public const string SCORE_PROPERTY = "Score";
        public const string STATE_GROUP_PROPERTY = "StateGroup";
        public const string COMPLEXITY_PROPERTY = "Complexity";

        // Literals
        public const string STATE_PROPERTY = "State";
        public const string RESOLUTION_PROPERTY = "Resolution";
        public const string SEVERITY_PROPERTY = "Severity";
        public const string PRIORITY_PROPERTY = "Priority";

        public const string APPROVAL_PROPERTY = "Approvals";

        public const string LAST_COMMENT_PROPERTY = "LastComment";

        /// <summary>
        /// Predefined Attributes
        /// </summary>
        private static Dictionary<string, string> properties;

        /// <summary>
        /// Additional Work Item Attributes.  That are internal with specific object typing.  Eg. Approvals.
        /// </summary>
        private static Dictionary<string, string> additionalAttributes;

        /// <summary>
        /// Gets a map of Predefined Attributes in the client.
        /// <para>Key is the Work Item Attribute Identifier</para>
        /// <para>Value is the data member string.</para>
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetPredefinedAttributes()
        {
            // Built on first use and rebuilt whenever the map is null or empty; callers receive
            // the shared static dictionary itself, so an entry they add or remove is seen by every
            // later caller.
            if (properties == null || properties.Count == 0)
            {
                properties = new Dictionary<string, string>();
                properties.Add("itemId", ITEM_ID_PROPERTY);
                properties.Add("id", ID_PROPERTY);
                properties.Add("projectArea", PROJECT_AREA_PROPERTY);
                properties.Add("workItemType", TYPE_PROPERTY);
                properties.Add("summary", SUMMARY_PROPERTY);
                properties.Add("description", DESCRIPTION_PROPERTY);
                properties.Add("creator", CREATOR_PROPERTY);
                properties.Add("creationDate", CREATION_DATE_PROPERTY);
                properties.Add("owner", OWNER_PROPERTY);
                properties.Add("modifiedBy", MODIFIED_BY_PROPERTY);
                properties.Add("modified", MODIFIED_PROPERTY);
                properties.Add("resolver", RESOLVER_PROPERTY);
                properties.Add("resolutionDate", RESOLUTION_DATE_PROPERTY);
                properties.Add("dueDate", DUE_DATE_PROPERTY);
                properties.Add("startDate", START_DATE_PROPERTY);
                // The tags attribute is identified as internalTags but mapped to the Tags
                // property.
                properties.Add("internalTags", TAGS_PROPERTY);
                properties.Add("target", TARGET_PROPERTY);
                properties.Add("foundIn", FOUND_IN_PROPERTY);
                properties.Add("duration", DURATION_PROPERTY);
                properties.Add("timeSpent", TIME_SPENT_PROPERTY);
                properties.Add("correctedEstimate", CORRECTED_ESTIMATE_PROPERTY);
                properties.Add("category", CATEGORY_PROPERTY);
                properties.Add("score", SCORE_PROPERTY);
                properties.Add("stateGroup", STATE_GROUP_PROPERTY);
                // Complexity is keyed by its full attribute id rather than a short name.
                properties.Add("com.ibm.team.apt.attribute.complexity", COMPLEXITY_PROPERTY);

                // Intrinsics
                properties.Add("internalState", STATE_PROPERTY);
                properties.Add("internalResolution", RESOLUTION_PROPERTY);
                properties.Add("internalPriority", PRIORITY_PROPERTY);
                properties.Add("internalSeverity", SEVERITY_PROPERTY);
            }
            return properties;
        }

        public static Dictionary<string, string> GetAdditionalAttributes()
        {
            // Same lazy rule as the predefined map; these two ids map to the Approvals and
            // LastComment members, typed object and string rather than literals.
            if (additionalAttributes == null || additionalAttributes.Count == 0)
            {
                additionalAttributes = new Dictionary<string, string>();
                additionalAttributes.Add("internalApprovals", APPROVAL_PROPERTY);
                additionalAttributes.Add("internalComments", LAST_COMMENT_PROPERTY);
            }
            return additionalAttributes;
        }

        #endregion

        /// <summary>
        /// Id of this Represented WorkItem.
        /// </summary>
        public int Id { get; set; }

        // Start of fact table attributes

        public string ItemId { get; set; }

        /// <summary>
        /// Project Area of this Work Item.
        /// </summary>
        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string Creator { get; set; }

        public TimeStamp StartDate { get; set; }

        public TimeStamp CreationDate { get; set; }

        public string Owner { get; set; }

        public string ModifiedBy { get; set; }

        public TimeStamp Modified { get; set; }

        public string Resolver { get; set; }

        public TimeStamp ResolutionDate { get; set; }

        public TimeStamp DueDate { get; set; }

        public string Tags { get; set; }

        public string Target { get; set; }

        public string FoundIn { get; set; }

        public string Duration { get; set; }

        public string TimeSpent { get; set; }

        public string CorrectedEstimate { get; set; }

        public string Category { get; set; }

        public string Score { get; set; }

        /// <summary>
        /// Held as a plain int, separate from the State object's own StateGroup property.
        /// </summary>
        public int StateGroup { get; set; }

        
        /// <summary>
        /// Typed as Literal, the base of the other enumeration values, so it sorts through
        /// Literal.CompareTo.
        /// </summary>
        public Literal Complexity { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public State State { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        /// <value>The resolution.</value>
        public Resolution Resolution { get; set; }

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; set; }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public Priority Priority { get; set; }

        public object Approvals { get; set; }

        /// <summary>
        /// Keyed by attribute id; the values are whatever GetFormattedAttribute returned, so their
        /// runtime types vary by attribute.
        /// </summary>
        private readonly Dictionary<string, object> customAttributes = new Dictionary<string, object>();
        public Dictionary<string, object> CustomAttributes { get { return customAttributes; } }

        /// <summary>
        /// Assigned by whoever builds the row; GetFormattedAttribute produces a WorkItemType for
        /// any attribute whose type is "type".
        /// </summary>
        public WorkItemType WorkItemType { get; set; }

        // End of fact table attributes
        public string LastComment { get; set; }

        /// <summary>
        /// Wrapper for this item.
        /// </summary>
        public Wrapper Wrapper
        {
            get
            {
                // A new wrapper is built on every read, and the result is null when it cannot be
                // built.
                return this.GetWorkItemWrapper();
            }
        }

        /// <summary>
        /// Gets a work item wrapper.
        /// </summary>
        /// <returns></returns>
        private WorkItemWrapper GetWorkItemWrapper()
        {
            try
            {
                // The wrapper needs the repository URI, so it is only built while the project
                // area's repository is logged in; otherwise null is returned.
                if (ProjectArea != null && ProjectArea.Parent != null && ProjectArea.Parent.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
                {
                    return new WorkItemWrapper(this.ProjectArea.Parent.ConnectionInfo.RepositoryURI, this.ItemId, this.Summary, this.Id);
                }
            }
            catch(Exception exception)
            {
                // A failure while building is traced as a warning and turned into a null result.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, exception.Message);
            }
                return null;
          }

        /// <summary>
        /// Identifier is a property, or is external to this object.
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public bool ContainsAttribute(string identifier)
        {
            // Checks the static maps before the per-item dictionaries, and an id found in any of
            // the four counts; a custom attribute that was never stored on this item is reported
            // as absent.
            return GetPredefinedAttributes().ContainsKey(identifier) ||
                GetAdditionalAttributes().ContainsKey(identifier) ||
                this.CustomAttributes.ContainsKey(identifier) ||
                this.LinkAttributes.ContainsKey(identifier);
        }

        /// <summary>
        /// Updates the WorkItem with a String Value for that Particular Attribute
        /// </summary>        
        /// <param name="attributeValue">The Value for that Particular Attribute</param>
        /// <param name="projectArea">The current Working Client Project Area that is in consideration</param>
        public void UpdateCustomAttributes(AttributeValue attributeValue, ProjectAreaWorkingCopy projectArea)
        {
            string identifier = attributeValue.Attribute.Id;
            string labelValue = attributeValue.Label;
            Uri image = attributeValue.IconUrl;

            // A value with neither a label nor an icon is skipped, so an earlier value stored for
            // that id stays in place instead of being cleared.
            if (!string.IsNullOrEmpty(labelValue) || image != null)
            {
                // Formatted only once the value is kept, so an ignored empty label is never parsed.
                object labelObject = GetFormattedAttribute(attributeValue, projectArea);
                // Adding or Updating the custom attributes queried.
                if (!customAttributes.ContainsKey(identifier))
                {
                    customAttributes.Add(identifier, labelObject);
                }
                else 
                {
                    customAttributes[identifier] = labelObject;
                }
            }
          }

        public bool IsCustomAttribute(string identifier)
        {
            // True only after UpdateCustomAttributes has stored a value for the id on this item.
            return customAttributes.ContainsKey(identifier);
        }

        public bool IsLinkAttribute(string identifier)
        {
            // True once UpdateLinkAttributes has stored a value with list information for the id.
            return linkAttributes.ContainsKey(identifier);
        }

        private readonly Dictionary<string, object> linkAttributes = new Dictionary<string, object>();
        public Dictionary<string, object> LinkAttributes { get { return linkAttributes; } }

        public void UpdateLinkAttributes(AttributeValue attributeValue, ProjectAreaWorkingCopy projectArea)
        {
            string identifier = attributeValue.Attribute.Id;
            // Only values with list information are kept; the whole AttributeValue is stored, not
            // a formatted object, so readers must unpack it themselves.
            if (attributeValue.ListInfo != null)
            {
                // Backlinks can also be included by doing a CompareTo on the Summary.Display value
                // here.

                if (!linkAttributes.ContainsKey(identifier))
                {
                    linkAttributes.Add(identifier, attributeValue);
                }
                else
                {
                    linkAttributes[identifier] = attributeValue;
                }
            }
        }

        public static object GetFormattedAttribute(AttributeValue attributeValue, ProjectAreaWorkingCopy projectArea)
        {
            // Both the id and the type are read before any check, so an AttributeValue whose
            // Attribute is null throws NullReferenceException here.
            string attributeIdentifier = attributeValue.Attribute.Id;

            string attributeType = attributeValue.Attribute.Type;

            // Every branch below except summary works from this decoded text; HtmlDecode turns
            // entities such as &amp; back into their characters.
            string labelDisplay = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(attributeValue.Label));
                
            Uri image = attributeValue.IconUrl;

            object labelObject;
            // Three attribute ids take precedence over the type switch, so internalState and
            // internalResolution always become State and Resolution objects whatever type the
            // attribute declares.
            switch (attributeIdentifier)
            {
                case "internalState":
                    return new State(null, labelDisplay, image, projectArea);
                case "internalResolution":
                    return new Resolution(null, labelDisplay, image, projectArea);
                case "summary":
                    // The summary stays a string rather than a Literal; a null or empty label is
                    // returned unchanged, without conversion.
                    if (!string.IsNullOrEmpty(attributeValue.Label))
                    {
                        return HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(attributeValue.Label));
                    }
                    return attributeValue.Label;
                default:
                    break;
            }

            switch (attributeType)
            {
                case "type":
                    // WorkItemType replaces a null image with its default general icon.
                    labelObject = new WorkItemType(null, labelDisplay, image, projectArea);
                    break;
                case "severity":
                    labelObject = new Severity(null, labelDisplay, image, projectArea);
                    break;
                case "priority":
                    labelObject = new Priority(null, labelDisplay, image, projectArea);
                    break;
                case "timestamp":
                    // TimeStamp reads a numeric label as milliseconds since the 1970 epoch in UTC,
                    // shown in local time, and otherwise falls back to general date parsing; for
                    // example 86400000 is one day after the epoch.
                    labelObject = new TimeStamp(labelDisplay);
                    break;
                case "integer":
                    // Int32.Parse, like the float, long and boolean parses after it, throws on a
                    // label it cannot read, and nothing in this method or in
                    // UpdateCustomAttributes catches it; the number parses use the current
                    // culture.
                    labelObject = Int32.Parse(labelDisplay);
                    break;
                case "float":
                    labelObject = float.Parse(labelDisplay);
                    break;
                case "long":
                    labelObject = Int64.Parse(labelDisplay);
                    break;
                case "decimal":
                    // Decimals go through GetDecimalWrapper, which keeps an unreadable label as it
                    // is for later validation instead of failing here.
                    labelObject = GetDecimalWrapper(labelDisplay); 
                    break;
                case "boolean":
                    // bool.Parse accepts only true or false, in any letter case and with
                    // surrounding white space.
                    labelObject = bool.Parse(labelDisplay);
                    break;
                // Strings
                case "approvalDescriptors":
                case "approvalState":
                case "approvalType":
                case "category":
                case "content":
                case "comments":
                case "contributor":
                case "contributorList":
                case "deliverable":
                case "duration":
                case "fileSize":
                case "interval":
                case "string":
                case "html":
                case "mediumHtml":
                case "processArea":
                case "processAreaList":
                case "projectAreaList":
                case "reference":
                case "mediumString":
                case "smallString":
                case "subscriptions":
                case "tag":
                case "tags":
                case "teamArea":
                case "teamAreaList":
                    // Keeping as string, but can be changed if type is changed in RTC.
                    labelObject = labelDisplay;
                    break;
                default:
                    // Any other type becomes a Literal whose attribute name is the attribute id,
                    // which Literal.CompareTo uses to look up a configured ordering for the value.
                    labelObject = new Literal(null, attributeIdentifier, labelDisplay, image, projectArea);
                    break;
            }
            return labelObject;
        }

        private static DecimalWrapper GetDecimalWrapper(string attributeValueLabel)
        { 
            DecimalWrapper wrapper;
            // Decimals
            // Use InputValueType to check if raw  
            if (DecimalUtilsRaw.IsValidDecimalRaw(attributeValueLabel))
            {
                wrapper = new DecimalWrapper(attributeValueLabel);
            }
            //Check if locale format - eg: de_DE
            else if (DecimalUtilsLocale.IsValidDecimalInLocale(attributeValueLabel,
                CultureInfo.CurrentUICulture))
            {
                //if current extended and ui cultures are the same, no need to re-compute the locale
                if (CultureInfo.CurrentUICulture.Equals(CultureInfo.CurrentCulture))
                {
                    // When the UI and formatting cultures match, the label is kept as written and
                    // tagged CURRENT_LOCALE instead of being converted.
                    wrapper = new DecimalWrapper(attributeValueLabel, DecimalInputValueType.CURRENT_LOCALE);
                }
                else
                {
                    bool conversionSuccessful;
                    // When the cultures differ, the label is converted to the raw format with the
                    // UI culture it was validated against, so a value typed under, say, a German
                    // UI is not read with another culture's separators.
                    string normalizedValue = DecimalUtilsLocale.ConvertToRaw(attributeValueLabel,
                                CultureInfo.CurrentUICulture, out conversionSuccessful);
                    //if conversion of user specified value was successful then set the value 
                    if (conversionSuccessful)
                    {
                        wrapper = new DecimalWrapper(normalizedValue);
                    }
                    //else set the value the user specified and flag it as being invalid 
                    //for model validation to trap
                    else
                    {
                        wrapper = new DecimalWrapper(attributeValueLabel);
                    }
                }
            }
            //Check if format from OSLC or World Readiness
            else if (DecimalUtilsLocale.IsValidDecimalInLocale(attributeValueLabel,
                CultureInfo.InvariantCulture))
            {
                bool conversionSuccessful;
                string normalizedValue = DecimalUtilsLocale.ConvertToRaw(attributeValueLabel,
                            CultureInfo.InvariantCulture, out conversionSuccessful);
                //if conversion of user specified value was successful then set the value 
                if (conversionSuccessful)
                {
                    wrapper = new DecimalWrapper(normalizedValue);
                }
                //else set the value the user specified and flag it as being invalid 
                //for model validation to trap
                else
                {
                    wrapper = new DecimalWrapper(attributeValueLabel);
                }
            }
            else
            {
                //Default:  Just set the user specified value and model validation will flag it as being invalid
                wrapper = new DecimalWrapper(attributeValueLabel);
            }
            return wrapper;
        }
    }
}
